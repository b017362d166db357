/*
 * Parses a typed console line, resolves its first token to a command record through GMDataManager,
 * either by number or by name, and uses reflection to call the public static method of this class
 * that the record's FuncName names. Every handler must therefore take one string[] of arguments
 * and return a COMMAND_RESULT, or the invoke and the cast of its result fail. Handlers turn their
 * text arguments into numbers with ConvertToFloat or ConvertToInt and then act on Player.Instance
 * and the game's data singletons, so most of them return FAIL while no player exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
public static class GMFunctions
{
	// 命令执行结果
	public enum COMMAND_RESULT
	{
		 SUCCESS	    = 0,        // 执行命令成功（字符串不专是命令，根本不执行）
		 FAIL           = 1,        // 执行命令失败
		 COMMAND_NOT_EXIST          =2,        // 命令不存在
		 PARAMETER_ERROR            =3,        // 参数错误
         COMMAND_EMPTY              = 4,           // 命令为空
		 PARAMETER_LACK             = 5,        //参数个数不足
	}

	// 执行命令
	// 命令格式为：命令名 参数1 参数2...
	public static COMMAND_RESULT HandleCommand( string commandStr )
	{
		if ( string.IsNullOrEmpty( commandStr ) )
			return COMMAND_RESULT.COMMAND_EMPTY;

		// The whole line is lowercased, so text arguments also arrive lowercase; only FuncName,
		// which comes from the command data, keeps its case for the method lookup.
		commandStr=commandStr.ToLower();

		// Removing empty entries makes any run of spaces, tabs or newlines count as one separator,
		// so a line of only whitespace yields no tokens.
		string[] commandParam = commandStr.Split( new char[] { ' ','\t','\n' } ,StringSplitOptions.RemoveEmptyEntries);

		// 命令为空
		if ( commandParam.Length == 0 )
			return COMMAND_RESULT.COMMAND_EMPTY;

		float value=0;
		string commandName = string.Empty;
		GMCommandData cmdData = null;
		// A numeric first token picks the command by ID, truncated toward zero, so "12" and "12.9"
		// both look up 12; any other token is looked up by name.
		if(TryGetFloat(commandParam[0].ToLower(),out value))
		{
			cmdData = Singleton<GMDataManager>.GetInstance().GetCommandData((int)value);
		}
		else
		{
			cmdData = Singleton<GMDataManager>.GetInstance().GetCommandData(commandParam[0]);
		}
		if(cmdData==null)
			return COMMAND_RESULT.COMMAND_NOT_EXIST;
		else
			commandName = cmdData.FuncName;
		// GetMethod with just a name finds only public members, so FuncName must match a public
		// static handler here exactly, case included; no match gives FAIL, not COMMAND_NOT_EXIST.
		MethodInfo method = typeof(GMFunctions).GetMethod( commandName );
		if ( method == null )
			return COMMAND_RESULT.FAIL;

		// 去掉命令部分，只保留参数部分
		string[] commandParamAfterCutCommandName = new string[commandParam.Length - 1];
		// Handlers get only the tokens after the command name; a bare command name gives them an
		// empty array, not null.
		for ( int nIndex = 1; nIndex < commandParam.Length; nIndex++ )
			commandParamAfterCutCommandName[nIndex - 1] = commandParam[nIndex];

		// The array is passed as the single argument, and the returned object is unboxed to
		// COMMAND_RESULT, so a handler with any other signature or return type breaks here.
		COMMAND_RESULT result =  (COMMAND_RESULT)method.Invoke( null, new object[] { commandParamAfterCutCommandName } );
		return result;
	}

	/// <summary>
	/// Reports a parse failure through the return value instead of throwing; num is then 0 and the
	/// exception message is logged, so every non-numeric argument leaves a log line.
	/// </summary>
	public static bool TryGetFloat(string str, out float num)
	{
		num=0;
		if(string.IsNullOrEmpty(str))
		{
			return false;
		}
		try
		{
			num = Convert.ToSingle(str);
		}
		catch(System.Exception e)
		{
			Logger.Log(e.Message);
			num=0;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Keeps only the entries that parse, in order, so positions shift: "abc 5 x 7" gives [5, 7],
	/// and a handler reading param[0] then gets 5 from the second token. A null input gives an
	/// empty array.
	/// </summary>
	public static float[] ConvertToFloat(string[] param)
	{
		if(param==null)
			return new float[0];
		List<float> paramList=new List<float>();
		for(int i=0;i<param.Length;i++)
		{
			float temp=0;
			//如果转型成功
			if(TryGetFloat(param[i],out temp))
			{
				paramList.Add(temp);
			}
		}
		return paramList.ToArray();
	}

	//将string数组转成int
	public static int[] ConvertToInt(string[] param)
	{
		// Goes through floats and casts each one to int, truncating toward zero: "2.9" becomes 2
		// and "-1.5" becomes -1.
		float[] paramInt=ConvertToFloat(param);
		int[] result=new int[paramInt.Length];
		for(int i=0;i<result.Length;i++)
		{
			result[i]=(int)paramInt[i];
		}
		return result;
	}


	//升级
	public static COMMAND_RESULT LevelUp(string[] parameter)
	{
		if(Player.Instance==null)
			return COMMAND_RESULT.FAIL;
		// With no arguments the parameterless LevelUp runs; otherwise the first numeric argument
		// is passed on, and if no argument parses the result is PARAMETER_ERROR.
		if (parameter.Length == 0) 
		{
			Player.Instance.SystemAmbit.LevelUp();
			return COMMAND_RESULT.SUCCESS;
		}
		else
		{
			int[] param=ConvertToInt(parameter);
			if(param.Length>0)
			{
				Player.Instance.SystemAmbit.LevelUp(param[0]);
				return COMMAND_RESULT.SUCCESS;
			}
			else
			{
				return COMMAND_RESULT.PARAMETER_ERROR;
			}
		}
	}
	//显示GM说明
	public static COMMAND_RESULT Help(string[] parameter)
	{
		GMConsole.OpenHelp();
		return COMMAND_RESULT.SUCCESS;
	}
	//切换玩家模型
	public static COMMAND_RESULT PlayerModel(string[] parameter)
	{
		// Argument count and parsing are checked before the player, so a bare command reports
		// PARAMETER_LACK even when no player exists.
		if(parameter.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_LACK;
		}
		int[] param=ConvertToInt(parameter);
		if(param.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_ERROR;
		}
		if(Player.Instance==null)
		{
			return COMMAND_RESULT.FAIL;
		}
		if(Player.Instance.ChangeModel(param[0],true))
		{
			return COMMAND_RESULT.SUCCESS;
		}
		return COMMAND_RESULT.FAIL;
	}
	//生产怪物
	public static COMMAND_RESULT CreatMonster(string[] parameter)
	{
		if(Player.Instance==null)
		{
			return COMMAND_RESULT.FAIL;
		}
		Transform playerTrans=Player.Instance.GetTrans();
		//清除怪物
		if(parameter.Length==0)
		{
			// With no arguments, monsters are cleared through StageSpawnWave.Kill and
			// PARAMETER_LACK is still returned after the clear has run.
			StageSpawnWave.Kill(Player.Instance);
			return COMMAND_RESULT.PARAMETER_LACK;
		}
		float number=0;
		//直接存档
		if(TryGetFloat(parameter[0],out number)&&number==-1)
		{
			// A first argument of exactly -1 writes an auto save instead of spawning anything.
			SaveLoadManager.Save(SaveLoadManager.tagSL.Save_Auto);
			return COMMAND_RESULT.SUCCESS;
		}
		//生成怪物
		if(TryGetFloat(parameter[0],out number))
		{
			// The ID must name a known monster before anything spawns; an unknown ID returns
			// PARAMETER_ERROR.
			MonsterInfo info = GameData.Instance.RoleData.GetMonsterInfoByID((int)number);
			if(info==null)
			{
				return COMMAND_RESULT.PARAMETER_ERROR;
			}
			// The optional count defaults to 1 and falls back to 1 for a non-number; the loop
			// truncates it, so "2.7" spawns 2 and zero or a negative count spawns none.
			float spawnNum=1;
			if(parameter.Length>1)
			{
				if(!TryGetFloat(parameter[1],out spawnNum))
				{
					spawnNum=1;
				}
			}
			// Starts 2 units in front of the player and 5 units up, then casts down up to 100
			// units to land on the ground; if nothing is hit, the raised point is kept.
			Vector3 pos=(playerTrans.forward*2+playerTrans.position)+new Vector3(0,5,0);
			RaycastHit hitInfo;
			if(Physics.Raycast(pos,-Vector3.up,out hitInfo,100))
			{
				pos=hitInfo.point;
			}
			GameObjSpawn.SpawnInfo spawnInfo;
			spawnInfo= new GameObjSpawn.SpawnInfo();
			spawnInfo.ObjectType = (int)number;
			spawnInfo.orgType = ORG_TYPE.OT_MONSTER;
			spawnInfo.position = pos + new Vector3(0f, 0.4f, 0f);
			spawnInfo.rotation = Quaternion.identity;
			// Every copy uses the same SpawnInfo, so all monsters from one command appear at the
			// same spot.
			for(int i=0;i<(int)spawnNum;i++)
			{
				SceneManager.RoleMan.CreateRoleGO(spawnInfo,true);
			}
			return COMMAND_RESULT.SUCCESS;
		}
		return COMMAND_RESULT.PARAMETER_ERROR;
	}
	//添加物品
	public static COMMAND_RESULT AddItem(string[] parameter)
	{
		if(parameter.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_LACK;
		}
		if(Player.Instance==null)
		{
			return COMMAND_RESULT.FAIL;
		}
		int[] param=ConvertToInt(parameter);
		if(param.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_ERROR;
		}
		int itemID=param[0];
		// The count comes from an optional second number and is clamped at 0 from below, so "1001
		// -3" asks CreateItem for zero items.
		int itemNu=1;
		if(param.Length>1)
		{
			itemNu=param[1];
		}
		if(itemNu<0)
		{
			itemNu=0;
		}
		ItemPropertyConfig itemInfo=null;
		// The ID must exist in the static item config before anything is created in the hero's
		// folder; an unknown ID gives FAIL.
		if(!GameData.Instance.ItemStaticMan.TryGetItemInfoByID((ulong)itemID,out itemInfo))
		{
			return COMMAND_RESULT.FAIL;
		}
		if(GameData.Instance.ItemMan.CreateItem((ulong)itemID,itemNu,ItemOwner.ITO_HEROFOLDER))
		{
			return COMMAND_RESULT.SUCCESS;
		}
		return COMMAND_RESULT.FAIL;
	}
	//添加技能
	public static COMMAND_RESULT AddSkill(string[] parameter)
	{
		if(parameter.Length<2)
		{
			return COMMAND_RESULT.PARAMETER_LACK;
		}
		if(Player.Instance==null)
		{
			return COMMAND_RESULT.FAIL;
		}
		//获得参数
		int[] param=ConvertToInt(parameter);
		if(param.Length<2)
		{
			return COMMAND_RESULT.PARAMETER_ERROR;
		}
		// The slot is clamped to 0..3, so "7 1001" writes to slot 3 and "-2 1001" writes to slot
		// 0.
		int index=param[0];
		if(index<0)
		{
			index=0;
		}
		if(index>3)
		{
			index=3;
		}
		// The skill is looked up before the slot is cleared, so an unknown skill ID leaves the
		// current slot untouched.
		CSkillBase pSkillBase=Singleton<CSkillStaticManager>.GetInstance().GetSkill(param[1]);
		if(pSkillBase==null)
			return COMMAND_RESULT.FAIL;
		ModSkillProperty skillModule = Player.Instance.GetModule(MODULE_TYPE.MT_SKILL) as ModSkillProperty;
		//先从技能槽中移除，再添加
		skillModule.M_cSkills[index]=null;
		if(skillModule.AddSkill(param[1],index))
			return COMMAND_RESULT.SUCCESS;
		return COMMAND_RESULT.FAIL;
	}
	//增加怒气
	public static COMMAND_RESULT AddRage(string[] parameter)
	{
		if(Player.Instance==null)
		{
			return COMMAND_RESULT.FAIL;
		}
		if(parameter.Length==0)
		{
			// With no argument a fixed 10000 is added; otherwise the first numeric argument,
			// fractional or negative, is added.
			Player.Instance.SystemAmbit.AddRageSoule(10000);
			return COMMAND_RESULT.SUCCESS;
		}
		float[] param=ConvertToFloat(parameter);
		if(param.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_ERROR;
		}
		Player.Instance.SystemAmbit.AddRageSoule(param[0]);
		return COMMAND_RESULT.SUCCESS;

	}
	//增加心法
	public static COMMAND_RESULT AddEnergy(string[] parameter)
	{
		if(Player.Instance==null)
			return COMMAND_RESULT.FAIL;
		if(parameter.Length==0)
		{
			Player.Instance.SystemFigure.AddFigureEnergy(10000);
			return COMMAND_RESULT.SUCCESS;
		}
		float[] param=ConvertToFloat(parameter);
		if(param.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_ERROR;
		}
		Player.Instance.SystemFigure.AddFigureEnergy(param[0]);
		return COMMAND_RESULT.SUCCESS;

	}
	//增加魂点
	public static COMMAND_RESULT AddSoule(string[] parameter)
	{
		if(Player.Instance==null)
			return COMMAND_RESULT.FAIL;
		// The module is fetched before the arguments are checked; the amount is the first numeric
		// argument.
		ModAttribute AttributeModule = Player.Instance.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
		if(parameter.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_LACK;
		}
		float[] param=ConvertToFloat(parameter);
		if(param.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_ERROR;
		}
		AttributeModule.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HunVal,param[0],true);
		return COMMAND_RESULT.SUCCESS;
	}
	//增加萌币
	public static COMMAND_RESULT AddMoney(string[] parameter)
	{
		if(Player.Instance==null)
		{
			return COMMAND_RESULT.FAIL;
		}
		ModAttribute AttributeModule = Player.Instance.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
		if(parameter.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_LACK;
		}
		float[] param=ConvertToFloat(parameter);
		if(param.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_ERROR;
		}
		AttributeModule.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY,param[0],true);
		return COMMAND_RESULT.SUCCESS;
	}

	//添加人物笔记
	public static COMMAND_RESULT AddRoleNote(string[] parameter)
	{
		if(Player.Instance==null)
		{
			return COMMAND_RESULT.FAIL;
		}
		if(parameter.Length==0)
		{
			// With no argument every role in RoleDisplayData is recorded; with an argument, only
			// an ID present in that table is recorded, and any other ID gives FAIL.
			foreach(RoleDisplayData.Data data in Singleton<RoleDisplayData>.GetInstance().DATA.Values)
			{
				Player.Instance.SystemHandbook.RecordRoleKnown(data.ID);
			}
			return COMMAND_RESULT.SUCCESS;
		}
		int[] param=ConvertToInt(parameter);
		if(param.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_ERROR;
		}
		if(Singleton<RoleDisplayData>.GetInstance().DATA.ContainsKey(param[0]))
		{
			Player.Instance.SystemHandbook.RecordRoleKnown(param[0]);
			return COMMAND_RESULT.SUCCESS;
		}
		return COMMAND_RESULT.FAIL;
		
	}
	//添加典故笔记
	public static COMMAND_RESULT AddCultureNote(string[] parameter)
	{
		if(Player.Instance==null)
		{
			return COMMAND_RESULT.FAIL;
		}
		if(parameter.Length==0)
		{
			// Same pattern as role notes: no argument records every culture entry, and an ID must
			// be a key of CultureData.
			foreach(CultureData.Data data in Singleton<CultureData>.GetInstance().DATA.Values)
			{
				Player.Instance.SystemHandbook.RecordCulture(data.ID);
			}
			return COMMAND_RESULT.SUCCESS;
		}
		int[] param=ConvertToInt(parameter);
		if(param.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_ERROR;
		}
		if(Singleton<CultureData>.GetInstance().DATA.ContainsKey(param[0]))
		{
			Player.Instance.SystemHandbook.RecordCulture(param[0]);
			return COMMAND_RESULT.SUCCESS;
		}
		return COMMAND_RESULT.FAIL;
	}
	//解锁全部成就
	public static COMMAND_RESULT UnlockAch(string[] parameter)
	{
		if(Player.Instance==null)
		{
			return COMMAND_RESULT.FAIL;
		}
		if(parameter.Length==0)
		{
			foreach(AchievementData.AchData data in Singleton<AchievementData>.GetInstance().Achievement.Values)
			{
				// Each achievement in the table receives 10000 progress; a single ID must be a key
				// of that table.
				Player.Instance.SystemHandbook.AddAchievementProgresss(data.ID,10000);
			}	
			return COMMAND_RESULT.SUCCESS;

		}
		int[] param=ConvertToInt(parameter);
		if(param.Length==0)
		{
			return COMMAND_RESULT.PARAMETER_ERROR;
		}
		if(Singleton<AchievementData>.GetInstance().Achievement.ContainsKey(param[0]))
		{
			Player.Instance.SystemHandbook.AddAchievementProgresss(param[0],10000);
			return COMMAND_RESULT.SUCCESS;
		}
		return COMMAND_RESULT.FAIL;
	}
	//执行脚本
	public static COMMAND_RESULT ExecScript(string[] parameter)
	{
		// At least one token is required, and Exec runs only when exactly two or three numbers
		// parse; SUCCESS is returned whatever the count.
		if(parameter.Length==0)
		{
			return COMMAND_RESULT.FAIL;
		}
		int[] param=ConvertToInt(parameter);
		if(param.Length==2)
		{
			GameData.Instance.ScrMan.Exec(param[0],param[1]);
		}
		if(param.Length==3)
		{
			GameData.Instance.ScrMan.Exec(param[0],param[1],param[2]);
		}
		return COMMAND_RESULT.SUCCESS;
	}
	//解锁熟练度
	public static COMMAND_RESULT UnLockAdept(string[] parameter)
	{
		if(Player.Instance==null)
		{
			return COMMAND_RESULT.FAIL;
		}
		if(parameter.Length==0)
		{
			return COMMAND_RESULT.FAIL;
		}
		int[] param=ConvertToInt(parameter);
		//解锁所有武器、技能等级
		if(param.Length==0)
		{
			// This branch runs when tokens were given but none parsed, for example a word such as
			// all: all three weapon kinds are unlocked with 4 and 5.
			Player.Instance.m_cAdeptSystem.ApplyUnLock(EquipCfgType.EQCHILD_CT_WEAPON,4,5);
			Player.Instance.m_cAdeptSystem.ApplyUnLock(EquipCfgType.EQCHILD_CT_MAGICWEAPON,4,5);
			Player.Instance.m_cAdeptSystem.ApplyUnLock(EquipCfgType.EQCHILD_CT_DWEAPON,4,5);

			return COMMAND_RESULT.SUCCESS;
		}
		//解锁所有某类武器的等级
		else if(param.Length==1)
		{
			// A single number is used as the second ApplyUnLock argument for all three weapon
			// kinds.
			Player.Instance.m_cAdeptSystem.ApplyUnLock(EquipCfgType.EQCHILD_CT_WEAPON,param[0],5);
			Player.Instance.m_cAdeptSystem.ApplyUnLock(EquipCfgType.EQCHILD_CT_MAGICWEAPON,param[0],5);
			Player.Instance.m_cAdeptSystem.ApplyUnLock(EquipCfgType.EQCHILD_CT_DWEAPON,param[0],5);

			return COMMAND_RESULT.SUCCESS;
		}
		else if(param.Length==2)
		{
			// With two numbers, the first is cast straight to EquipCfgType, so it must be a value
			// of that enum; three or more numbers unlock nothing and still return SUCCESS.
			int index=param[0];
			int level=param[1];
			Player.Instance.m_cAdeptSystem.ApplyUnLock((EquipCfgType)index,level,5);
			return COMMAND_RESULT.SUCCESS;
		}
		return COMMAND_RESULT.SUCCESS;

	}
	//添加心法
	public static COMMAND_RESULT AddFigureSkill(string[] parameter)
	{
		if(Player.Instance==null)
			return COMMAND_RESULT.FAIL;
		// ConvertToInt drops non-numbers, so no arguments or only words teach every skill key in
		// FigureSkillData; otherwise only the first number is learned.
		int[]param=ConvertToInt(parameter);
		if(param.Length==0)
		{
			foreach(int index in Singleton<FigureSkillData>.GetInstance().SkillData.Keys)
			{
				Player.Instance.SystemFigure.LearnSkill(index);
			}
			return COMMAND_RESULT.SUCCESS;
		}
		else if(param.Length>=1)
		{
			Player.Instance.SystemFigure.LearnSkill(param[0]);
			return COMMAND_RESULT.SUCCESS;
		}
		return COMMAND_RESULT.SUCCESS;
	}




}
