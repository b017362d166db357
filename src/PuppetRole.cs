/*
 * Display-only copy of the player's character. It follows the player's model, gear and weapon
 * effect, and is drawn by its own orthographic camera above the UI camera. The static Instance
 * creates the puppet on demand; Create registers it, loads an idle clip and starts it hidden.
 * Flush is the main per-use call: it copies the player's model, builds the camera lazily, moves
 * everything to the Puppet layer, then parents and places the body in front of the camera.
 * SetRender(true) regenerates equipment and rebinds the weapon effect.
 */
using UnityEngine;
using System;

public class PuppetRole : Player 
{

	public ModAnimation modAnimation;
	public EquipReplace equipReplace;
	public GameObject CameraObject;
	Camera PuppetCamera;
	private int leftEffectId;
	private int rightEffectId;

	public bool AdjustFlush = true;
	public Vector3 ScaleSize = new Vector3(1f,1f,1f);

	public WeaponManager weaponManager = new WeaponManager();

    public PuppetRole()
    {
    }
    static PuppetRole instance =null;
    public static PuppetRole Instance
    {
        get
        {
            // A new puppet is also built when the old body has been destroyed. The getter relies
            // on Create to assign instance, so if Create fails before that point the getter
            // returns null.
            if (instance == null || instance.roleGameObject.RoleBody == null)
            {
                PuppetRole tempInstance = new PuppetRole();
                tempInstance.Create();
            }
            return instance;
        }
    }

    public static void DestroySelf()
    {
        if (null != Instance)
        {
            // The parent is read before DestroyRole. After Flush it is the camera object, so
            // destroying it removes the overlay camera as well.
            Transform parent = Instance.GetTrans().parent;

            Instance.DestroyRole();

            if (null != parent && null != parent.gameObject)
            {
                GameObject.Destroy(parent.gameObject);
            }
        }
    }

	#region defultInitPar
	string defultName = "HanLi(Puppet)";
	public string defultflag = "Puppet";
	Vector3 defultCameraPos = new Vector3(0,122.8469f,0);
	#endregion

    public override void Create()
    {
        this._roleType = ROLE_TYPE.RT_PUPPET;
        this.roleGameObject.CreatGO( 1, PlayerInfo.PLAYER_POSITION, Quaternion.Euler( PlayerInfo.PLAYER_ROTATION ));
        Animation anim = this.roleGameObject.RoleAnimation;
        // In publish builds, or when the body has no Animation, a fresh Animation is added and the
        // "zhanli" clip is loaded from the model's path. It is set to loop and to animate even
        // when off-screen.
        if( anim == null  || ResourcePath.IS_PUBLISH )
        {
            GameObject.DestroyImmediate( anim, false );
            Animation tempAnim = this.roleGameObject.RoleBody.AddComponent( typeof( Animation ) ) as Animation;
            AnimationClip loadAnim = ResourceLoader.Load(  roleGameObject.ModelInfo.Path + "/zhanli" , typeof( AnimationClip ) ) as AnimationClip;
            if( tempAnim != null && loadAnim != null )
            {
                tempAnim.playAutomatically = true;
	            tempAnim.animatePhysics    = false;
	            tempAnim.cullingType       = AnimationCullingType.AlwaysAnimate;
                tempAnim.wrapMode		   = WrapMode.Loop;
                tempAnim.AddClip( loadAnim, loadAnim.name );
                tempAnim.clip              = loadAnim;
                tempAnim.Play( loadAnim.name);
            }
        }
        else if( null != anim )
        {
            AnimationClip loadAnim = anim.GetClip("zhanli" );
            anim.wrapMode = WrapMode.Loop;
            if (loadAnim != null)
            {
                anim.Play(loadAnim.name);
            }
        }
		this.roleGameObject.RoleBind.SetRole( this );

        // instance must be set before SetRender. SetRender reads Instance, and a null instance
        // would make the getter start another Create.
        instance = this;
        this.CreateModule();
		equipReplace = new EquipReplace(this);
		// The puppet starts hidden until a caller shows it.
		SetRender(false);
    }

    public override void CreateModule()
    {
        this.AddMod( MODULE_TYPE.MT_MOTION );
        this.InitRole();
		this.Init ();
    }

	private void Init()
    {
		BodyColliderBehaviour[] colliders = roleGameObject.RoleBodyCollider;

		// Collisions between the puppet's CharacterController and its own body colliders are
		// ignored, so the body does not push against itself.
		CharacterController mycontrol = gameObject.GetComponent<CharacterController>();

		foreach(BodyColliderBehaviour coll in colliders)
        {
			Collider[] Bodys = coll.GetComponents<Collider>();
			foreach(Collider body in Bodys)
            {
				Physics.IgnoreCollision(mycontrol,body);
			}
        }
		roleGameObject.EnableRagdoll(false);
		weaponManager.initialize( this );
        PushCollider.Create(gameObject, 1f, 1f);
		SetRat( PlayerInfo.PLAYER_ROTATION );
    }

	public Module AddMod(MODULE_TYPE mt)
	{
		Module cMod = null;
		// Only the motion type builds a module here. Any other type reaches AddModule with cMod
		// still null.
		switch (mt)
		{
			case MODULE_TYPE.MT_MOTION:
                cMod = new ModAnimation(this, this._roleGameObj.RoleAnimation, this._roleGameObj.RoleController);
				modAnimation = ((ModAnimation)cMod);
				break;
			default:
				break;
		}
		if( AddModule(cMod) )
		{
			return cMod;
		}

		return null;
	}

	private void Update()
	{
		RoleProcess();
	}

	public void SetRender(bool bRender)
	{
		if (Instance.roleGameObject == null || Instance.roleGameObject.RoleBody == null)
		{
			return;
		}

		// The body is toggled only when its active state differs.
		if (Instance.roleGameObject.RoleBody.activeSelf != bRender)
        {
            Instance.roleGameObject.DisableBody(!bRender);
        }
        // Each show regenerates equipment and rebinds the weapon effect, so the copy matches the
        // player's current gear.
        if (bRender)
        {
            equipReplace.ReGenerate();
            Instance.BindWeaponEffect();
        }
	}

    public void FlushLayer()
    {
        ModifyTagAndLayer(GetTrans(), defultflag, defultflag);
    }
	public void Flush(Vector3 pos, float scaleSize, Vector3 offset, bool bUpdateLook)
    {
        if (Player.Instance == null)
        {
            return;
        }

        // ChangeModel returns early when the model ID is unchanged, so calling Flush repeatedly is
        // cheap.
        ChangeModel( Player.Instance.roleGameObject.ModelID, true );
        
        BuildCamera();

        if (roleGameObject.RoleBody.name != defultName)
        {
            roleGameObject.RoleBody.name = defultName;
        }
        // AdjustFlush is true on the first Flush. It forces one relayer and one size and placement
        // pass, then it is cleared.
        if (roleGameObject.RoleBody.layer != LayerMask.NameToLayer(defultflag) || AdjustFlush)
        {
            FlushLayer();
        }

        if (CameraObject.transform.position != pos)
        {
            SetCameraPos(pos);
        }

        if (roleGameObject.RoleBody.transform.parent != CameraObject.transform)
        {
            GetTrans().parent = CameraObject.transform;
        }

        if (PuppetCamera.orthographicSize != scaleSize || AdjustFlush == true)
        {
            PuppetCamera.orthographicSize = scaleSize;
            // The body sits half the view size below the camera and midway between its clip
            // planes. With size 1.8, near 0.2 and far 10, the local position is (offset.x, -0.9 +
            // offset.y, 4.9).
            GetTrans().localPosition = new Vector3(0f + offset.x, -PuppetCamera.orthographicSize / 2f + offset.y, (PuppetCamera.far - PuppetCamera.near) / 2f);
        }

         if (AdjustFlush)
        {
            AdjustFlush = false;
        }

        if (bUpdateLook == true)
        {
            AdjustLook();
        }
    }

	

	public void AdjustPos(Vector3 offset)
    {
		Transform rootLocal = GetTrans();
		Transform face = rootLocal.FindChild("face");
		if (face == null)
		{
			face = rootLocal.FindChild("head");
		}
		Transform foot = rootLocal.FindChild("foot");
		// If either face or head, or foot, is missing, both heights become the controller height
		// minus 2.5. headheight is then 0, and the camera rises only 0.25 plus offset.y.
		bool isSpecialFigure = ((face == null) || (foot == null));
		float height = isSpecialFigure ?
							rootLocal.GetComponent<CharacterController>().height - 2.5f :
							face.position.y;
        float fFoot = isSpecialFigure ?
                            rootLocal.GetComponent<CharacterController>().height - 2.5f :
                            foot.position.y;
        float headheight = height - fFoot;
        // The camera is centred on half of (head height + 0.5) and placed (far - near)/2 behind
        // the root. With face at 1.6 and foot at 0.1, headheight is 1.5 and the camera rises 1.0.
        Vector3 vPos = new Vector3(rootLocal.position.x + offset.x, 
                                    rootLocal.position.y + (headheight + 0.5f)/2f + offset.y, 
                                    rootLocal.position.z - (PuppetCamera.far - PuppetCamera.near) / 2f + offset.z);
        CameraObject.transform.position = vPos;
	}

    public void AdjustLook()
    {
        // The target uses the puppet's own height, so LookAt only turns it around the vertical
        // axis to face the camera.
        Vector3 targret = new Vector3(CameraObject.transform.position.x, GetTrans().position.y, CameraObject.transform.position.z);
        GetTrans().LookAt(targret);
    }

	/// <summary>
	/// This starts at 1 because Create builds model 1, so a player on model 1 causes no rebuild.
	/// </summary>
	private int lastmodelID = 1;

	public bool BindWeaponEffect()
    {
		try
        {
			// Each missing step returns false before any effect is touched. These steps are the
			// player, figure, skill data, effect data, worn weapon and a matching weapon type.
			if (Player.Instance == null || Player.Instance.SystemFigure == null || roleGameObject == null )
            {
				return false;
			}
		
        	int skillId = Player.Instance.SystemFigure.SkillID;
	        FigureSkillData.Data figureSkillCur = Player.Instance.SystemFigure.GetFigureSkillData(skillId);
	        if (figureSkillCur == null)
            {
		        return false;
		    }

        	FigureEffectData.Data figureEffect = Singleton<FigureEffectData>.GetInstance().GetEffectInfo(figureSkillCur.ID);
	        if (figureEffect == null)
            {
	       		return false;
	        }

            CItemBase myWeapon = Player.Instance.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON];
            if (myWeapon == null)
            {
                return false;
             }

            if (!figureEffect.EffectID.ContainsKey((EquipCfgType)myWeapon.CHILD_TYPE_ID))
            {
                return false;
            }

            int nEffectID = figureEffect.EffectID[(EquipCfgType)myWeapon.CHILD_TYPE_ID];

            // A negative ID means no effect is set for this weapon type.
            if (nEffectID < 0)
            {
                return false;
            }

            GameObject weaponLeft = roleGameObject.GetAttachGO(ATTACHMENT.LEFT_WEAPON);
            GameObject weaponRight = roleGameObject.GetAttachGO(ATTACHMENT.RIGHT_WEAPON);

            // The previous effects are removed first, so repeated shows do not stack effects on
            // the weapons.
            DeleteWeaponEffect();

	        if (weaponLeft != null)
            {
				leftEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(nEffectID, weaponLeft);
				// The weapon is moved to the Puppet layer, because the overlay camera renders only
				// that layer.
				ModifyTagAndLayer(weaponLeft.transform, defultflag, defultflag);
				Debug.Log("left");
			}

	        if (weaponRight != null)
            {				
                rightEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(nEffectID, weaponRight);
                ModifyTagAndLayer(weaponRight.transform, defultflag, defultflag);
				Debug.Log("right");
			}
        }
		catch (Exception e)
		{
			Debug.LogException(e);
			// Debug.Break pauses the editor after the exception is logged.
			Debug.Break();
			return false;
		}
		return true;
	}

	public bool DeleteWeaponEffect()
    {
		SingletonMono<EffectManager>.GetInstance().Delete(leftEffectId);
		SingletonMono<EffectManager>.GetInstance().Delete(rightEffectId);
		return true;
	}

	public void BuildCamera()
    {
		// The camera is created only once. Later calls reuse it.
		if (CameraObject == null)
        {
			CameraObject = new GameObject("PuppetCamera");
			CameraObject.tag = defultflag;
			PuppetCamera = CameraObject.AddComponent<Camera>();
			// Clearing depth only makes the puppet draw over the frame already rendered. Rendering
			// one depth above the UI camera, or at 4 without one, puts it on top of the interface.
			PuppetCamera.clearFlags	= CameraClearFlags.Depth;
            PuppetCamera.depth = EZGUIManager.UiCamera ? EZGUIManager.UiCamera.depth + 1f : 4f;
            PuppetCamera.isOrthoGraphic = true;
            // The culling mask shows only the Puppet layer, so nothing else in the scene appears
            // in this view.
            PuppetCamera.cullingMask = 1 << LayerMask.NameToLayer(defultflag);
			PuppetCamera.orthographicSize = 1.8f;
			PuppetCamera.transform.position = defultCameraPos;
			PuppetCamera.near = 0.2f;
			PuppetCamera.far = 10f;
		}
	}
    

    public void SetCameraPos(Vector3 pos)
    {
        // orthographicSize is half the view height, so raising the camera by it puts pos at the
        // view's bottom edge. The z position is kept.
        CameraObject.transform.position = new Vector3(pos.x, pos.y + PuppetCamera.orthographicSize, CameraObject.transform.position.z);
    }
	public override bool ChangeMeshColor(Color col)
    {
		// Tinting is skipped while the ragdoll is active. Meshes that are absent are left out.
		if (BRagdoll == false)
        {
			GameObject[] goItems = new GameObject[7];
			goItems[0] = RoleChildObj.GetGoByType(RoleChildType.RCT_PLAYER_MESH_BODY);
			goItems[1] = RoleChildObj.GetGoByType(RoleChildType.RCT_PLAYER_MESH_HAND);
			goItems[2] = RoleChildObj.GetGoByType(RoleChildType.RCT_PLAYER_MESH_FOOT);
			goItems[3] = RoleChildObj.GetGoByType(RoleChildType.RCT_PLAYER_MESH_OBJECT001);
			goItems[4] = RoleChildObj.GetGoByType(RoleChildType.RCT_PLAYER_MESH_TOU);
			goItems[5] = RoleChildObj.GetGoByType(RoleChildType.RCT_PLAYER_MESH_TOUFA);
			goItems[6] = RoleChildObj.GetGoByType(RoleChildType.RCT_PLAYER_MESH_RIGHT_WEAPON);
			for (int i = 0; i < 7; i++)
            {
				if (goItems[i] != null)
                {
					goItems[i].renderer.material.SetColor("_Color", col);
				}
			}
			return true;
		}
		return false;
	}
	//换装
	public override bool ChangeModel(int modelID, bool destroyOld)
    {
		if (modelID == lastmodelID)
        {
			return false;
		}

		Vector3 CurPosition = GetTrans().position;
		Quaternion CurRotation = GetTrans().rotation;

		// Position and rotation are saved first because the rebuild replaces the body. They are
		// restored after modules and Init run again on the new one.
		if (base.ChangeModelByRole(modelID,destroyOld) == true)
		{
            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(70, GetTrans().position, GetTrans().rotation);

            roleGameObject.RoleBind.SetRole( this );
            ModAnimation animModule = ((ModAnimation)AddMod( MODULE_TYPE.MT_MOTION ));
            ModColliderProperty propertyModule = ((ModColliderProperty)AddMod( MODULE_TYPE.MT_COLLIDER ));
            if( animModule != null )
            {
			    animModule.Init();
            }
            if( propertyModule != null )
            {
                propertyModule.Init();
            }
		    Init();

			GetTrans().position = CurPosition;
			GetTrans().rotation = CurRotation;
			// Model 1 regenerates all equipment after a 0.2 second delay. Other models regenerate
			// only the weapon.
			if (modelID == 1)
            {
				TimeOutManager.SetTimeOut(null, 0.2f, equipReplace.ReGenerateAll);
			}
			else
            {
				equipReplace.ReGenerateWeapon();
			}
			// lastmodelID changes only on success, so a failed change is tried again on the next
			// Flush.
			lastmodelID = modelID;
			return true;
		}
		return false;
	}
	
	//change tag and layer for the given object ,ending with all of its children
    public static void ModifyTagAndLayer(Transform root, String strTagName, String strLayName)
    {
        if (root == null) return;
        // A null tag or layer name skips that part. Each value is written only when it differs.
        if (strTagName != null && root.transform.tag != strTagName) root.transform.tag = strTagName;
        if (strLayName != null && root.transform.gameObject.layer != LayerMask.NameToLayer(strLayName))
        {
            root.transform.gameObject.layer = LayerMask.NameToLayer(strLayName);
        }

        // Children are visited recursively, so the whole hierarchy ends up on the given tag and
        // layer.
        foreach (Transform childTransform in root)
        {
            if (childTransform != null) ModifyTagAndLayer(childTransform, strTagName, strLayName);
        }
    }
}
