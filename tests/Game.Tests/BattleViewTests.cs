using JsonCSTool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Battle")]
    public class BattleViewTests
    {
        static string Json()
        {
            string a = BattleTests.Agent(0, 3000, 300, 100) + "," + BattleTests.Agent(1, 2500, 260, 120);
            string d = BattleTests.Agent(0, 3200, 280, 110);
            return BattleTests.BattleJson(4242, a, d);
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        // A prefab the code loads by asset name: the resource binder's entry and the engine's placeholder for it.
        static GameObject Prefab(string name)
        {
            ResBinder.m_mapData[name.ToLower()] = new ResBinderManage.ResConfig(name.ToLower(), "Prefabs/" + name, ".prefab");
            return Resources.Load<GameObject>("Prefabs/" + name);
        }

        // The prefab's serialized references: each unset GameObject or engine/NGUI component field gets a child of its own.
        static T Dress<T>(GameObject go) where T : Component
        {
            T c = go.AddComponent<T>();
            Fill(c);
            return c;
        }

        static void Fill(Component c)
        {
            foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (f.GetValue(c) is Object o && o)
                {
                    continue;
                }
                if (f.FieldType == typeof(GameObject))
                {
                    f.SetValue(c, Child(c.gameObject, f.Name));
                }
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == typeof(UISprite).Assembly && !f.FieldType.IsAbstract)
                {
                    Component k = Child(c.gameObject, f.Name).AddComponent(f.FieldType);
                    Fill(k);
                    f.SetValue(c, k);
                }
            }
        }

        static LSharpBehavior Panel(GameObject go, string className)
        {
            LSharpBehavior beh = go.AddComponent<LSharpBehavior>();
            beh.objName = className;
            return beh;
        }

        static GameObject Ctrl(LSharpBehavior beh, string name, System.Type widget = null)
        {
            GameObject go = Child(beh.gameObject, name);
            if (widget != null)
            {
                go.AddComponent(widget);
            }
            beh.AddCtrl(go);
            return go;
        }

        // The battle scene's objects: UI root, battle field with agent templates and the handler factory, the player with its cameras.
        static void BuildBattleScene()
        {
            GameObject ui = new GameObject("UI_Root");
            ui.SetActive(false);
            UIManager uiManager = ui.AddComponent<UIManager>();
            uiManager.camera2D = Child(ui, "Camera").AddComponent<Camera>();
            uiManager.camera2D.gameObject.AddComponent<UICamera>();
            ui.SetActive(true);

            GameObject field = new GameObject("BattleField");
            field.SetActive(false);
            TBViewBattleData data = field.AddComponent<TBViewBattleData>();
            data.preAgent = Child(field, "preAgent");
            data.preDefendAgent = Child(field, "preDefendAgent");
            foreach (GameObject pre in new[] { data.preAgent, data.preDefendAgent })
            {
                Dress<TBDViewAgent>(pre);
            }
            data.attackAnchor = Child(field, "attack");
            data.defendAnchor = Child(field, "defend");
            GameObject player = new GameObject("TBDPlayer");
            CameraManager cameraManager = player.AddComponent<CameraManager>();
            cameraManager.cameraNode = Child(player, "cameraNode");
            cameraManager.camera3D = Child(cameraManager.cameraNode, "camera3D").AddComponent<Camera>();
            data.playerModel = player.AddComponent<TBDPlayerModel>();
            data.playerModel.objName = "TBDPlayer";
            Panel(Child(field, "handlers"), "BattleSceneHandlerFactory");
            field.SetActive(true);
        }

        // The art the replay loads: cameras, a model, the health bar, a one-hit skill, the end object and the end panel.
        static void BuildPrefabs()
        {
            foreach (string camera in new[] { "focus_camera", "flicker_camera", "ui_object_camera" })
            {
                GameObject c = Resources.Load<GameObject>("Battle/camera/" + camera);
                c.AddComponent<Camera>();
                Child(c, "mask").AddComponent<MeshRenderer>();
            }
            GameObject model = Prefab(CharactorFactory.DEFAULT_NAME);
            model.AddComponent<Animator>();
            Dress<PlayerModel>(model).animAgentObj = model;

            BattleUIObject bar = Dress<BattleUIObject>(Child(Prefab("ui_object"), "bar"));
            bar.buffCtrl = Dress<BuffPanelController>(Child(bar.gameObject, "buff"));
            bar.hpCtrl = Dress<TBDCharactorBloodBar>(Child(bar.gameObject, "hp"));
            bar.apCtrl = Dress<TBDAPProgressBar>(Child(bar.gameObject, "ap"));

            TBDSkillPlayer skill = Prefab("TBDSkillSingle").AddComponent<TBDSkillPlayer>();
            skill.skillPlayers = new TBDSkillItemPlayer[] { Dress<TBDUnderattackItemPlayer>(Child(skill.gameObject, "hit")) };

            GameObject endObj = Prefab("PlayerBattlePlayEndObj");
            endObj.AddComponent<BattleHandleManager>();
            Panel(endObj, "PlayerBattlePlaySceneHandler");
            LSharpBehavior end = Panel(Prefab("PlayerBattleEndPanel"), "Base.PlayerBattleEndPanelCtr");
            foreach (string c in new[] { "pvp_back_to_arena_btn", "left_win", "left_Loss", "right_win", "right_Loss" })
            {
                Ctrl(end, c);
            }
            foreach (string side in new[] { "attack", "defend" })
            {
                Ctrl(end, side + "_team_member_parent", typeof(UIGrid));
                LSharpBehavior item = Panel(Ctrl(end, side + "_team_member_item"), "Base.GvgBattleEndItemController");
                Ctrl(item, "item_name", typeof(UILabel));
                Ctrl(item, "item_skill_label", typeof(UILabel));
                Ctrl(item, "level_label", typeof(UILabel));
                Ctrl(item, "icon_sprite", typeof(UISprite));
            }
        }

        [Fact]
        public void PlayerBattleReplay_PlaysEventsThroughTheViews_ToTheEndPanel()
        {
            PlayerLoop.Reset();
            TBBattleContext.ReleaseContext();
            var binder = ResBinder.m_mapData;
            ResBinder.m_mapData = new System.Collections.Generic.Dictionary<string, ResBinderManage.ResConfig>();
            string fashion = BJUtility.GetWritablePath("Configs/GameConfigFashion.json");
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fashion));
            System.IO.File.WriteAllText(fashion, "{\"root\":[]}");
            GameObject managers = new GameObject("GameManager");
            managers.SetActive(false);
            foreach (System.Type t in new[] { typeof(RefEnv), typeof(ApplicationManager), typeof(SessionManager), typeof(AssetBundleLoad), typeof(BJABManager), typeof(AudioManager) })
            {
                managers.AddComponent(t);
            }
            managers.SetActive(true);
            GameModuleManager.GetInstance().PreLoad();
            BaseBehavior.Create(new GameObject("GuideDataManager"), "Base.GuideDataManager");

            var states = new System.Collections.Generic.List<int>();
            int played = 0, dead = 0;
            EventNotificationCenter.GetInstance().AddListener<int, int>("battle_state_event", (state, result) => states.Add(state));
            EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, bool>("PLAYING_EFFECT_EVENT", (e, done) => played += done ? 1 : 0);
            EventNotificationCenter.GetInstance().AddListener<TBDViewAgent>("battle_agent_dead", agent => dead++);
            try
            {
                BuildBattleScene();
                BuildPrefabs();
                JsonValue json = JsonValue.Parse(Json());
                json.Add("battleType", (int)TBBattleType.friendsPlayBattle);
                PlayerBattlePlaySceneHandler.Wrap(json, 1);
                PlayerLoop.RunFrame();

                new BattlePlayerScene(json, "battle_pvp").OnPostLoad(null);

                Assert.NotNull(TBDPlayer.GetInstance());
                Assert.Equal(3, TBDPlayerModel.GetInstance().GetViewAgents().Count);
                Assert.NotNull(BattleHandleManager.GetInstance());
                Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("PlayerBattleEndPanel") != null, 60 * 60));

                var endPanel = BaseBehavior.GetControllerObj<Base.PlayerBattleEndPanelCtr>(GameObject.Find("PlayerBattleEndPanel"));
                Assert.NotNull(endPanel);
                Assert.NotNull(GameObject.Find("left_win"));
                Assert.Null(GameObject.Find("left_Loss"));
                Assert.Equal(new[] { 99, 0, 1, 6 }, states);
                Assert.True(played > 0);
                Assert.True(dead > 0);
                Assert.Equal(BattleCtrlState.gameEnd, TBDPlayerModel.GetInstance().ctrlState);
            }
            finally
            {
                ResBinder.m_mapData = binder;
                System.IO.File.Delete(fashion);
                GameModuleManager.GetInstance().Clear();
                EventNotificationCenter.GetInstance().Cleanup();
                PlayerLoop.Reset();
                TBBattleContext.ReleaseContext();
            }
        }

        [Fact]
        public void SceneName_FixedBackdropsAndBossAnimIndex()
        {
            JsonValue param = JsonValue.Parse("{\"battleInfo\":{\"storyId\":3}}");

            Assert.Equal("battle_greenforest_2", BattleSceneFactory.GetSceneName(TBBattleType.guideBattle, param));
            Assert.Equal("battle_pvp", BattleSceneFactory.GetSceneName(TBBattleType.robBattle, param));
            Assert.Equal("battle_story", BattleSceneFactory.GetSceneName(TBBattleType.tryBattle, param));
            Assert.True(param.Get("battleInfo").Get("animIndex").IsNull());
            Assert.Equal("battle_boss", BattleSceneFactory.GetSceneName(TBBattleType.worldBossBattle, param));
            Assert.Equal(2, param.Get("battleInfo").Get("animIndex").GetInt());
        }
    }
}
