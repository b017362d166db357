using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	public class ScriptTests
	{
		static GameObject TriggerBox(string name, Vector3 pos)
		{
			GameObject go = new GameObject(name);
			go.transform.position = pos;
			go.AddComponent<BoxCollider>().size = new Vector3(4f, 2f, 4f);
			return go;
		}

		// The talisman table (FigureSkill) gives each talisman its levels; the GM command
		// teaches every talisman of the table, and only known ids are learned.
		[Fact]
		public void TalismanTableGivesLevelsAndTheGmCommandTeachesItsTalismans()
		{
			Player player = Game.StartAtOrigin();
			FigureSkillData.Data guard = Singleton<FigureSkillData>.GetInstance().GetFigureSkillData(4001);
			Assert.Equal(PLAYER_SKILL_TYPE.CURSE, guard.Type);
			Assert.Equal(new[] { 4101, 4102 }, guard.SkillID);
			Assert.Equal(30f, guard.EnergyCost_F);
			Assert.Equal(SKILL_USE_TYPE.LOOP, Singleton<FigureSkillData>.GetInstance().GetFigureSkillData(4002).UseType);
			Assert.Null(Singleton<FigureSkillData>.GetInstance().GetFigureSkillData(4999));

			Assert.False(player.SystemFigure.LearnSkill(4999));
			Assert.Empty(player.SystemFigure.LearnedSkillID);
			Assert.Equal(GMFunctions.COMMAND_RESULT.SUCCESS, GMFunctions.AddFigureSkill(new string[0]));
			Assert.Equal(new List<int> { 4001, 4002, 4003 }, player.SystemFigure.LearnedSkillID);
		}

		// A talisman skill (SkillFL) buffs its caster with both its buffs after its break time, then ends.
		[Fact]
		public void TalismanSkillBuffsTheCasterAfterItsBreakTimeAndEnds()
		{
			Player player = Game.StartAtOrigin();
			ModBuffProperty buffs = (ModBuffProperty)player.GetModule(MODULE_TYPE.MT_BUFF);
			CSkillBase skill = CSkillManager.Instance.CreateSkill(4101, player, null, player.GetPos());
			Assert.IsType<SkillFL>(skill);

			Game.Frames(4);
			Assert.False(buffs.ContainBuff(1003));
			Game.Frames(12);
			Assert.True(buffs.ContainBuff(1003));
			Assert.True(buffs.ContainBuff(1004));
			Game.Frames(5);
			Assert.DoesNotContain(skill, CSkillManager.Instance.m_lstSkill);
		}

		// The boss signature skill LT (SkillUpdateLTHF): the field rolls out in front of the
		// boss and strengthens the monsters it meets (not the player, not those behind); it is
		// cleared after 10 s and the skill ends.
		[Fact]
		public void BossFieldSkillBuffsTheMonstersItMeetsAndEndsAfterTenSeconds()
		{
			Player player = Game.StartAtOrigin();
			Role boss = Game.Spawn(102, new Vector3(0f, 0f, -10f));
			Role front = Game.Spawn(101, new Vector3(0f, 0f, -8f));
			Role behind = Game.Spawn(101, new Vector3(0f, 0f, -15f));
			player.SetPos(new Vector3(0f, 0f, -9f));
			Game.Frames(1);

			CSkillBase field = CSkillManager.Instance.CreateSkill(45001, boss, player, player.GetPos());
			Assert.IsType<SkillUpdateLTHF>(field);
			Game.Frames(150);
			Assert.True(((ModBuffProperty)front.GetModule(MODULE_TYPE.MT_BUFF)).ContainBuff(1003));
			Assert.False(((ModBuffProperty)behind.GetModule(MODULE_TYPE.MT_BUFF)).ContainBuff(1003));
			Assert.False(((ModBuffProperty)player.GetModule(MODULE_TYPE.MT_BUFF)).ContainBuff(1003));
			Assert.Contains(field, CSkillManager.Instance.m_lstSkill);

			Game.Frames(160);
			Assert.DoesNotContain(field, CSkillManager.Instance.m_lstSkill);
		}

		// The behaviour trees saved to the binary .dat file load back with the same shape, and
		// each node reads back exactly what it wrote: saving the loaded trees gives the same bytes.
		[Fact]
		public void BehaviourTreesSavedToDatLoadBackTheSame()
		{
			Game.StartAtOrigin();
			BevAI.BevTreeData.LoadFromTxt();
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cov3-bev-" + System.Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dir, "Resources", "conf"));
			string old = System.Environment.GetEnvironmentVariable("UNITY_RESOURCES");
			try
			{
				System.Environment.SetEnvironmentVariable("UNITY_RESOURCES", System.IO.Path.Combine(dir, "Resources"));
				string file = Application.dataPath + "/Resources/conf/BehaviorAI.dat";
				BevAI.BevTreeData.SaveToDat();
				byte[] first = System.IO.File.ReadAllBytes(file);
				BevAI.BevTreeData.BevInfoList.Clear();
				BevAI.BevTreeData.LoadDat();
				BevAI.BevTreeInfo fighter = BevAI.BevTreeData.GetBevTree(2);
				Assert.Equal(7, BevAI.BevTreeData.BevInfoList.Count);
				Assert.Equal(BevAI.BevNodeType.SkillID, fighter.nodeList[3].NodeType);
				Assert.Equal(2, fighter.nodeList[0].Node.childNodeList.Count);
				BevAI.BevTreeData.SaveToDat();
				Assert.Equal(first, System.IO.File.ReadAllBytes(file));
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("UNITY_RESOURCES", old);
				System.IO.Directory.Delete(dir, true);
				BevAI.BevTreeData.BevInfoList.Clear();   // the next role loads the text trees again
			}
		}

		// The wolf chieftain (monster 107, tree 7) shows itself in a close-up (Feature)
		// and its entrance (BossShow), then casts the skills of its list: its restore (3002) and its
		// howl's buff (3003) on itself, 2001 and 4201 at the player; it taunts (ShowTime) while they cool down.
		[Fact]
		public void ChieftainShowsItselfThenCastsTheSkillsOfItsList()
		{
			Player player = Game.StartAtOrigin();
			Role chief = Game.Spawn(107, new Vector3(0f, 0f, 2f), 180f);
			FightInfo hit = new FightInfo();
			hit._role = player;
			hit._damage = -200;
			(chief.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(hit);
			List<CONTROL_STATE> states = new List<CONTROL_STATE>();
			List<int> cast = new List<int>();
			for (int i = 0; i < 240; i++)
			{
				Game.Frames(1);
				CONTROL_STATE s = chief.modMFS.GetCurrentStateId();
				if (states.Count == 0 || states[states.Count - 1] != s)
					states.Add(s);
				foreach (CSkillBase skill in CSkillManager.Instance.m_lstSkill)
				{
					if (skill.m_cSourceRole == chief && !cast.Contains(skill.ID))
						cast.Add(skill.ID);
				}
			}
			int feature = states.IndexOf(CONTROL_STATE.FEATURE);
			int show = states.IndexOf(CONTROL_STATE.BOSS_SHOW);
			int skills = states.IndexOf(CONTROL_STATE.SKILL);
			Assert.True(0 <= feature && feature < show && show < skills, string.Join(",", states));
			Assert.True(states.LastIndexOf(CONTROL_STATE.SHOWTIME) > skills);
			cast.Sort();
			Assert.Equal(new List<int> { 2001, 3002, 3003, 4201 }, cast);
			Assert.True(chief.GetCurHp() > 2800f, "chief at " + chief.GetCurHp());
			Assert.True(player.GetCurHpPercent() < 1f);
		}

		// The skill attack node weighs its skills by range; the chieftain's own restore (3002)
		// has range 0 and must not shadow its rush (2001, range 8) when the player stands 7 away.
		[Fact]
		public void SkillAttackNodeCastsTheRushInRangeWhileASelfSkillIsReady()
		{
			Player player = Game.StartAtOrigin();
			Role chief = Game.Spawn(107, new Vector3(0f, 0f, 7f), 180f);
			BevAI.BevNodeInputParam input = new BevAI.BevNodeInputParam();
			input.role = chief;
			input.targetRole = player;
			input.dis = Vector3.Distance(chief.GetPos(), player.GetPos());
			Assert.True(new BevAI.BevNodeAttactSkill().Evaluate(input));
			Assert.Contains(CSkillManager.Instance.m_lstSkill, skill => skill.m_cSourceRole == chief && skill.ID == 2001);
		}

		// The grey wolf's grip (QTE 2, which its tree starts at half life) runs its steps: the
		// wolf is pulled in front of the player with a glow on it and the QTE camera locked; Space in
		// time breaks free: the player strikes, sparks fly, the wolf is thrown back and the player
		// catches his breath alone (QTE 4, his fighting stance); the grip costs him no life.
		[Fact]
		public void GreyWolfGripRunsItsStepsAndSpaceBreaksFree()
		{
			Game.Start(10);
			Player player = Player.Instance;
			GMFunctions.HandleCommand("creatmonster 103");
			Role wolf = SceneManager.RoleMan.GetRoleByType(ROLE_TYPE.RT_MONSTER, 103);
			FightInfo hit = new FightInfo();
			hit._role = player;
			hit._damage = -200;
			(wolf.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(hit);
			float hp = player.GetCurHp();
			ModAnimation body = (ModAnimation)player.GetModule(MODULE_TYPE.MT_MOTION);
			Game.Frames(5);
			Assert.NotNull(Object.FindObjectOfType<QTEIcon>());
			Assert.Equal(1.2f, Vector3.Distance(wolf.GetPos(), player.GetPos()), 1);
			Assert.NotNull(GameObject.Find("body_aura"));
			Assert.True(player.m_cModCamera.isLockCamera);

			Input.PressKey(KeyCode.Space);
			Game.Frames(4);
			Assert.Equal("Attack01", body.CurAniInfo.Name);
			Assert.NotNull(GameObject.Find("hit_spark"));
			Game.Frames(16);
			Vector3 apart = wolf.GetPos() - player.GetPos();
			apart.y = 0f;
			Assert.True(apart.magnitude > 2.5f, "wolf at " + wolf.GetPos());
			Assert.Equal("BattleStand", body.CurAniInfo.Name);
			Game.Frames(5);
			Assert.False(player.m_cModCamera.isLockCamera);
			Assert.Equal(hp, player.GetCurHp());
		}

		// The transform trigger fades to white, holds the hotkeys, moves the player to its
		// place and gives the keys back; it is used up after one entry. The sun-shaft trigger where
		// he lands moves the sun.
		[Fact]
		public void TransformTriggerTeleportsThePlayerOnceAndTheShaftTriggerMovesTheSun()
		{
			Player player = Game.StartAtOrigin();
			TransformTrigger jump = TriggerBox("Jump", new Vector3(0f, 1f, -25f)).AddComponent<TransformTrigger>();
			jump.Position = new Vector3(-30f, 0.1f, 10f);
			jump.Rotation = new Vector3(0f, 90f, 0f);
			ShaftsCasterTrigger shafts = TriggerBox("Shafts", new Vector3(-30f, 1f, 10f)).AddComponent<ShaftsCasterTrigger>();
			shafts.Position = new Vector3(5f, 50f, 5f);
			Game.Frames(1);

			player.SetPos(new Vector3(0f, 0.1f, -25f));
			Game.Frames(2);
			Assert.False(KeyManager.hotKeyEnabled);
			Assert.Equal(0, jump._count);
			Assert.True(Vector3.Distance(player.GetPos(), new Vector3(0f, 0f, -25f)) < 1f, "at " + player.GetPos());

			Game.Frames(35);
			Assert.True(Vector3.Distance(player.GetPos(), jump.Position) < 0.5f);
			Assert.Equal(90f, player.GetTrans().eulerAngles.y, 1);
			Game.Frames(3);
			Assert.Equal(new Vector3(5f, 50f, 5f), CameraEffectManager.sunShafts.sunTransform.position);
			Assert.False(KeyManager.hotKeyEnabled);
			Game.Frames(65);
			Assert.True(KeyManager.hotKeyEnabled);

			// Used up: walking in again moves him nowhere.
			player.SetPos(new Vector3(0f, 0.1f, -25f));
			Game.Frames(40);
			Assert.True(Vector3.Distance(player.GetPos(), new Vector3(0f, 0f, -25f)) < 1f);
		}
	}
}
