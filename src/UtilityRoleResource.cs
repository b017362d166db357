/*
 * Collects preload lists of (asset path, asset type) pairs for models, monsters, NPCs, attack
 * tables, equipment, items, animations, harm objects, effects and sounds by walking static data
 * tables. The gatherers nest: a monster pulls in its model, which pulls in its attack tables,
 * whose magic-weapon combos pull in harm objects and effects, which in turn pull in sounds and
 * resource paths. A miss either returns null, when the root record is absent, or a default pair
 * with a null key that IsKeyValueEffective filters out. Each call builds a fresh array in
 * traversal order without de-duplication, so one path can appear several times.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UtilityRoleResource
{ 
    /// <summary>
    /// Returns null only when the model record is missing; otherwise the prefab path comes first,
    /// typed GameObject and not checked for emptiness, then the resources of each attack table id,
    /// with unknown ids skipped, then the animation resources for AnimationIndex.
    /// </summary>
    public static KeyValuePair<string, System.Type>[] GetModelResource(int modelID)
    {
        //加载模型预设
        RoleModelInfo info = Singleton<RoleModelData>.GetInstance().GetRoleModelInfo(modelID);
        if (info == null)
            return null;

        List<KeyValuePair<string, System.Type>> resPaths = new List<KeyValuePair<string, System.Type>>();
        resPaths.Add(new KeyValuePair<string, System.Type>(info.Path, typeof(GameObject)));
        
        foreach (var id in info.AttackTable)
        {
            var returnList = GetAttackTableResource(id);
            if (returnList == null)
                continue;
            foreach (var KV in returnList)
                resPaths.Add(KV);
        }

        var tmpList = GetAnimationResPath(info.AnimationIndex);
        if (tmpList != null)
        {
            foreach (var KV in tmpList)
                resPaths.Add(KV);
        }

        return resPaths.ToArray();
    }

    /// <summary>
    /// Returns null only when the monster record is missing; a missing model, die effect, die
    /// sound, born behavior or skill just leaves its part out. The order is model resources, die
    /// effect, die sound, born behavior resources, then each attack skill's resources.
    /// </summary>
    public static KeyValuePair<string, System.Type>[] GetMonsterRes(int monsterID)
    {
        List<KeyValuePair<string, System.Type>> resPaths = new List<KeyValuePair<string, System.Type>>();

        MonsterInfo info = GameData.Instance.RoleData.GetMonsterInfoByID(monsterID);
        if (info == null)
            return null;

        var returnList = GetModelResource(info.ModelID);
        if (returnList != null)
        {
            foreach (var KV in returnList)
                resPaths.Add(KV);
        }

        returnList = GetEffectResPath(info.DieEffect);
        if (returnList != null)
        {
            foreach (var KV in returnList)
                resPaths.Add(KV);
        }

        var tmpKV = GetSoundPath(info.DieSound);
        if (IsKeyValueEffective(tmpKV))
            resPaths.Add(tmpKV);

        RoleBornBev bornInfo = Singleton<BornData>.GetInstance().GetData(info.BornBev);
        if (bornInfo != null)
        {
            resPaths.AddRange(bornInfo.GetRes());
        }

		foreach(MonsterSkill skill in info._attackSkill)
		{
			// Skills unknown to the skill manager, and skills whose GetRes returns null, add
			// nothing.
			CSkillBase skillData = Singleton<CSkillStaticManager>.GetInstance().GetSkill(skill.SkillID);
			if(skillData != null)
			{
				KeyValuePair<string, System.Type>[] skillRes = null;
				skillRes = skillData.GetRes();
				if(skillRes != null)
					resPaths.AddRange(skillRes);
			}
		}
		
        return resPaths.ToArray();
    }

    /// <summary>
    /// Works like the model part of GetMonsterRes: it returns null for an unknown NPC type and an
    /// empty array when the NPC's model is unknown.
    /// </summary>
    public static KeyValuePair<string, System.Type>[] GetNPCRes(int npcID)
    {
        List<KeyValuePair<string, System.Type>> resPaths = new List<KeyValuePair<string, System.Type>>();

        NpcInfo info = GameData.Instance.RoleData.GetNpcByType(npcID);
        if (info == null)
            return null;

        var returnList = GetModelResource(info.ModelID);
        if (returnList != null)
        {
            foreach (var KV in returnList)
                resPaths.Add(KV);
        }

        return resPaths.ToArray();
    }

    /// <summary>
    /// Walks every animation entry of the attack table and every combo in it; null means the table
    /// id is unknown, while an empty array means the table exists but no combo contributed.
    /// </summary>
    public static KeyValuePair<string, System.Type>[] GetAttackTableResource(int attackID)
    {
        List<KeyValuePair<string, System.Type>> resPaths = new List<KeyValuePair<string, System.Type>>();

        AttackTableInfo info = GameData.Instance.attackTable.getAttackInfo(attackID);
        if (info == null)
            return null;

        foreach (var animation in info.AtkAniInfList)
        {
            foreach (var combo in animation.ComboInfoList)
            {
                var returnList = GetAttackTableResource(combo);
                if (returnList != null)
                {
                    resPaths.AddRange(returnList);
                }
            }
        }

        return resPaths.ToArray();
    }

    /// <summary>
    /// Works like the single-argument overload but keeps only animation entries whose ID equals
    /// level: with entries 1, 2 and 3 and level 2, only entry 2's combos count. No matching entry
    /// gives an empty array, not null, and the loaders in UtilityPlayerResLoader then load or
    /// delete nothing.
    /// </summary>
    public static KeyValuePair<string, System.Type>[] GetAttackTableResource(int attackID, int level)
    {
        List<KeyValuePair<string, System.Type>> resPaths = new List<KeyValuePair<string, System.Type>>();

        AttackTableInfo info = GameData.Instance.attackTable.getAttackInfo(attackID);
        if (info == null)
            return null;

        foreach (var animation in info.AtkAniInfList)
        {
            if (animation.ID != level)
                continue;
            foreach (var combo in animation.ComboInfoList)
            {
                var returnList = GetAttackTableResource(combo);
                if (returnList != null)
                {
                    resPaths.AddRange(returnList);
                }
            }
        }

        return resPaths.ToArray();
    }

    /// <summary>
    ///  传入装备ID，返回装备有关的资源。
    ///  如果包含特效，返回的资源中就包含该装备相关的特效资源
    ///  如果不包含特效，返回的资源中就不包含该装备相关的特效资源
    /// </summary>
    public static KeyValuePair<string, System.Type>[] GetWearResource(ulong wearID, bool includeEffect)
    {
        ItemPropertyConfig item_info = null;
        // The item is looked up through an out parameter; an unknown id leaves item_info null, and
        // the method returns null.
        GameData.Instance.ItemStaticMan.TryGetItemInfoByID(wearID, out item_info);
        if (item_info == null)
            return null;

        List<KeyValuePair<string, System.Type>> resPaths = new List<KeyValuePair<string, System.Type>>();
        // The prefab path is added as GameObject without the emptiness check applied to effect
        // paths.
        resPaths.Add(new KeyValuePair<string, System.Type>(item_info.ITEM_RES_PREB, typeof(GameObject)));

        //加载装备的特效

        //获取该装备的特效表数据
        if (includeEffect)
        {
            WearEffectInfo.Data da = Singleton<WearEffectInfo>.GetInstance().GetWearEffectData(wearID);
            if (da != null && da.EffectRssID != null)
            {
                foreach (var id in da.EffectRssID)
                {
                    // Effect ids go through GetResPath, so paths starting with "Materials" are
                    // typed Material and unknown ids are dropped by IsKeyValueEffective.
                    var keyValue = UtilityRoleResource.GetResPath(id);
                    if (IsKeyValueEffective(keyValue))
                        resPaths.Add(keyValue);
                }
            }
        }

        return resPaths.ToArray();
    }

    public static KeyValuePair<string, System.Type>[] GetItemResource(int itemID)
    {
        ItemPropertyConfig item_info = null;
        // The int id is cast to ulong; in the default unchecked context a negative id wraps to a
        // very large value.
        GameData.Instance.ItemStaticMan.TryGetItemInfoByID((ulong)itemID, out item_info);
        if (item_info == null)
            return null;

        List<KeyValuePair<string, System.Type>> resPaths = new List<KeyValuePair<string, System.Type>>();
        resPaths.Add(new KeyValuePair<string, System.Type>(item_info.ITEM_RES_PREB, typeof(GameObject)));

        return resPaths.ToArray();
    }

    /// <summary>
    /// Only magic-weapon combos carry resources here: a combo of any other type gives an empty
    /// array, and a null combo gives null. Each bullet contributes its bullet harm object, then its
    /// send effects, then its additional harm object.
    /// </summary>
    static KeyValuePair<string, System.Type>[] GetAttackTableResource(AttackAnimationInfo.ComboInfo combo)
    {
        if (combo == null)
            return null;

        List<KeyValuePair<string, System.Type>> resPaths = new List<KeyValuePair<string, System.Type>>();

        //攻击数据
        if (combo is AttackAnimationInfo.ComboInfoMagicWeapon)
        {
            AttackAnimationInfo.ComboInfoMagicWeapon magicCombatInfo = (AttackAnimationInfo.ComboInfoMagicWeapon)combo;
            for (int bulletEffIdx = 0; bulletEffIdx < magicCombatInfo.bulletData.Length; bulletEffIdx++)
            {
                AttackAnimationInfo.ComboInfoMagicWeapon.BulletData bulletData = magicCombatInfo.bulletData[bulletEffIdx];
                // 子弹
                var tmpList = GetHarmResPath(bulletData.BulletID);
                if (tmpList != null)
                {
                    foreach (var KV in tmpList)
                        resPaths.Add(KV);
                }

                // 子弹发射特效
                #region 子弹发射特效
                for (int j = 0; j < bulletData.SendEffect.Length; j++)
                {
                    int effectID = bulletData.SendEffect[j];
                    // Send effect ids of zero or below are skipped without a table lookup.
                    if (effectID <= 0)
                        continue;

                    tmpList = GetEffectResPath(effectID);
                    if (tmpList != null)
                    {
                        foreach (var KV in tmpList)
                            resPaths.Add(KV);
                    }
                }
                #endregion

                // 子弹附加伤害
                #region 子弹附加伤害
                tmpList = GetHarmResPath(bulletData.AdditionalHarmID);
                if (tmpList != null)
                {
                    foreach (var KV in tmpList)
                        resPaths.Add(KV);
                }
                #endregion
            }
        }
        return resPaths.ToArray();
    }

    public static KeyValuePair<string, System.Type>[] GetAnimationResPath(int aniID)
	{
		// An aniID of 1 yields null, which GetModelResource treats as nothing to add.
		if(aniID == 1)
			return null;
        List<KeyValuePair<string, System.Type>> resPaths = new List<KeyValuePair<string, System.Type>>();

        var tmpList = Singleton<AniInfoStaticManager>.GetInstance().AniInfoData;
        // Scans every animation info and every name in it, so the cost grows with the whole table;
        // all names whose meshIndex equals aniID contribute, possibly from several entries, which
        // can repeat shared sounds and effects.
        foreach (var ani in tmpList.Values)
            foreach (var name in ani.AniNameList)
            {
                if (name.meshIndex != aniID)
                    continue;

                // Sounds come from the name's SoundIdx record, and unknown sound ids are filtered
                // out.
                var soundInfo = Singleton<AnimationSoundData>.GetInstance().GetData(name.SoundIdx);
                if (soundInfo != null)
                {
                    foreach (var id in soundInfo.SoundID)
                    {
                        var keyValue = GetSoundPath(id);
                        if (IsKeyValueEffective(keyValue))
                            resPaths.Add(keyValue);
                    }
                }

                var tmpEffectList = name.AniEffectInfoList;
                foreach (var effect in tmpEffectList)
                {
                    var effectSource = GetEffectResPath(effect.EffectId);
                    if (effectSource == null)
                        continue;
                    foreach (var KV in effectSource)
                        resPaths.Add(KV);
                }
            }

        return resPaths.ToArray();
    }

    /// <summary>
    /// Never returns null: an unknown harm id yields an empty array, so callers' null checks on
    /// this result never trigger.
    /// </summary>
    public static KeyValuePair<string, System.Type>[] GetHarmResPath(int harmID)
    {
        List<KeyValuePair<string, System.Type>> resPaths = new List<KeyValuePair<string, System.Type>>();
        HarmObjectData harmObjectData = Singleton<HarmObjectData>.GetInstance();
        HarmObjectData.Data data = harmObjectData.GetData(harmID);
        if (data != null)
        {
            // 资源
            CResourcesStaticManager resMgr = Singleton<CResourcesStaticManager>.GetInstance();
            SResourcesInfo info = resMgr.GetResInfo(data.ResourceId);
            // The harm resource path is always typed GameObject, unlike in GetResPath, which types
            // "Materials" paths as Material.
            if(info != null)
                resPaths.Add(new KeyValuePair<string, System.Type>(info.Path, typeof(GameObject)));

            // 音效
            for (int i = 0; i < data.harmData.soundData.SoundID.Length; ++i)
            {
                var keyValue = GetSoundPath(data.harmData.soundData.SoundID[i]);
                if (IsKeyValueEffective(keyValue))
                    resPaths.Add(keyValue);
            }

            // 特效
            var tmpList = GetEffectResPath(data.harmData.harmEffectID);
            // Both the harm effect and the die effect are added; an unknown effect id makes
            // GetEffectResPath return null, and that part is skipped.
            if (tmpList != null)
            {
                foreach (var KV in tmpList)
                    resPaths.Add(KV);
            }

            var effectSource = GetEffectResPath(data.harmData.dieEffectID);
            if (effectSource != null)
                foreach (var KV in effectSource)
                    resPaths.Add(KV);
        }
        return resPaths.ToArray();
    }

    /// <summary>
    /// Returns null for an unknown effect id; otherwise it adds the effect's sounds first, then its
    /// own resource via GetResPath, dropping each lookup that misses.
    /// </summary>
    public static KeyValuePair<string, System.Type>[] GetEffectResPath(int effectID)
    {
        List<KeyValuePair<string, System.Type>> resPaths = new List<KeyValuePair<string, System.Type>>();

        CEffectData effectData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(effectID);
        if (effectData == null)
            return null;

        //音效
        for (int i = 0; i < effectData.effectSoundData.SoundID.Length; i++)
        {
            var keyValue = GetSoundPath(effectData.effectSoundData.SoundID[i]);
            if (IsKeyValueEffective(keyValue))
                resPaths.Add(keyValue);
        }

        //特效表里的特效资源
        var tmpKV = GetResPath(effectData.ResId);
        if(IsKeyValueEffective(tmpKV))
            resPaths.Add(tmpKV);

        return resPaths.ToArray();
    }

    /// <summary>
    /// A missing sound returns the default pair, with a null key and a null type, which
    /// IsKeyValueEffective rejects.
    /// </summary>
    public static KeyValuePair<string, System.Type> GetSoundPath(int soundID)
    {
        SoundsInfo info_sound = GameData.Instance.soundTable.getSoundsInfo(soundID);
        if (info_sound != null)
            return new KeyValuePair<string, System.Type>(info_sound.path, typeof(AudioClip));
        return new KeyValuePair<string, System.Type>();
    }

    public static KeyValuePair<string, System.Type> GetResPath(int resID)
    {
        CResourcesStaticManager staticMgr = Singleton<CResourcesStaticManager>.GetInstance();
        SResourcesInfo resInfo = staticMgr.GetResInfo(resID);
        if (resInfo != null)
        {
            // The prefix test is case-sensitive and treats any path beginning with "Materials",
            // such as "Materials/Floor", as a Material; every other path loads as a GameObject.
            if (resInfo.Path.StartsWith("Materials"))
                return new KeyValuePair<string, System.Type>(resInfo.Path, typeof(Material));
            else
                return new KeyValuePair<string, System.Type>(resInfo.Path, typeof(GameObject));
        }

        return new KeyValuePair<string, System.Type>();
    }

    /// <summary>
    /// True only for a non-null, non-empty key; the type half is not examined.
    /// </summary>
    public static bool IsKeyValueEffective(KeyValuePair<string, System.Type> value)
    {
        if (string.IsNullOrEmpty(value.Key))
            return false;

        if (value.Key == null)
            return false;

        return true;
    }

}
