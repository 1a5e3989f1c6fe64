/*
 * Builds and refreshes the row of team members shown in the main scene. The constructor subscribes
 * to equipment events, and Init must follow it: Init hooks the 3D camera's touch handler, reads
 * the current attack team, and creates one unit per slot under the grid parent. A coroutine then
 * loads each occupied slot's character one at a time and finally opens the notice panel.
 * RefreshTeam repeats the same build for a new team array after destroying the old units. Units
 * report their model back through SetHeroModel, and a take-off equipment event acts on the last
 * model stored there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Base
{
    public class MainSceneTeam
    {
        private const string MAIN_TEAM_PATH = "MainSceneTeamObj";
        /// <summary>
        /// Maps team slot i to the key its unit is stored under in mTeamUnitMap, e.g. slot 0 uses
        /// key 3 and slot 5 uses key 6; a team array longer than these six entries makes
        /// teamIndex[i] throw.
        /// </summary>
        public static List<int> teamIndex = new List<int> { 3, 4, 2, 5, 1, 6 };
        public GameObject teamParent;
        public GameObject teamUnit;
        private int[] mCurAttackTeam = new int[6];
        /// <summary>
        /// Keyed by the teamIndex value rather than the slot number, so every lookup goes through
        /// teamIndex[i].
        /// </summary>
        private Dictionary<int, BaseTeamUnit> mTeamUnitMap = new Dictionary<int, BaseTeamUnit>();
        private TouchHandler mTouchHandler;
        private RotateHandler mRotateHandler;
        private HeroModel mHeroModel;

        private LSharpBehavior mBehavior;

        public MainSceneTeam(LSharpBehavior behavior) 
        {
            mBehavior = behavior;
            ListenerEvent();
        }

        private void InitModel()
        {
            teamParent = mBehavior.GetCtrl("Teams");
            teamUnit = mBehavior.GetCtrl("PosIndex");
        }

        private void ListenerEvent() 
        {
            EventNotificationCenter.GetInstance().AddListener<int>("puton_equip", PutOnHeroEquip);
            EventNotificationCenter.GetInstance().AddListener<HeroEquipmentEnum>("takeoff_equip", TakeOffHeroEquip);
        }

        /// <summary>
        /// CreateTeamModel fills mTeamUnitMap synchronously, and the CreateTeamPlayer coroutine
        /// started next relies on that map being complete.
        /// </summary>
        public void Init()
        {
            mTouchHandler = UIManager.GetInstance().camera3D.GetComponent<TouchHandler>();

            InitTouch();

            // An entry greater than zero marks an occupied slot and is the value later passed to
            // RefreshCharactor; zero or a negative value marks an empty slot.
            mCurAttackTeam =  PlayerInfo.GetInstance().GetAttackInfo().GetCurAttackTeam();
            CreateTeamModel();
            mBehavior.StartCoroutine(CreateTeamPlayer());
        }

        private void InitTouch()
        {
            mTouchHandler.SetClickCallBack(ClickPerson);
        }

        public void ClickPerson(GameObject person)
        {
            if (person == null)
                return;

            if (IsCannotClick()) return;

            CharactorRandAnimation animation = person.GetComponent<CharactorRandAnimation>();
            if (animation != null)
                animation.OnModelClick(person);

        }

        /// <summary>
        /// Clicks are ignored while the 3D camera is missing or disabled, while more than one UI is
        /// open, or while the current panel is not the base panel.
        /// </summary>
        private bool IsCannotClick()
        {
            return UIManager.GetInstance().camera3D == null || !UIManager.GetInstance().camera3D.enabled || UIManager.GetInstance().GetUICount() > 1 || !UIManager.GetInstance().IsBasePanel();
        }

        /// <summary>
        /// Every slot gets a unit, but posIndex only advances past occupied ones, so visible units
        /// get consecutive positions starting at 1. Example with {10, 0, 12, 0, 0, 0}: key 3 gets
        /// 1; key 4 gets 2 and is hidden; key 2 gets 2; keys 5, 1 and 6 get 3 and are hidden.
        /// </summary>
        private void CreateTeamModel()
        {
            int posIndex = 1;
            for (int i = 0; i < mCurAttackTeam.Length; i++)
            {
                BaseTeamUnit curTeamUnit = BaseTeamUnit.Create(teamParent, teamUnit);

                curTeamUnit.Init(teamIndex[i], posIndex);
                curTeamUnit.SetCallBack(SetHeroModel);
                mTeamUnitMap[teamIndex[i]] = curTeamUnit;

                if (mCurAttackTeam[i] <= 0)
                {
                    curTeamUnit.HideMe();
                }
                else
                {
                    posIndex++;
                }
            }
            // Asks the UIGrid to lay its children out again on its next update, now that units
            // have been added or hidden.
            teamParent.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// Yielding on each nested coroutine loads the characters one after another rather than all
        /// at once; empty slots and slots without a unit are skipped.
        /// </summary>
        public IEnumerator CreateTeamPlayer()
        {
            for (int i = 0; i < mCurAttackTeam.Length; i++)
            {
                int index = teamIndex[i];

                if (!mTeamUnitMap.ContainsKey(index))
                {
                    continue;
                }

                if (mCurAttackTeam[i] <= 0)
                    continue;

                yield return mBehavior.StartCoroutine(mTeamUnitMap[index].RefreshCharactor(mCurAttackTeam[i]));
            }

            // Runs only after every occupied slot has finished loading.
            CreateNoticeWeakPanel();
        }

        private void CreateNoticeWeakPanel()
        {
            NoticeWeakPanel.Create(string.Empty);
        }

        /// <summary>
        /// Rebuilds the units synchronously, then loads characters in a coroutine; unlike Init, no
        /// notice panel is opened afterwards.
        /// </summary>
        public void RefreshTeam(int[] newTeams)
        {
            RefreshTeamModel(newTeams);
            mBehavior.StartCoroutine(RefreshTeamPlayer(newTeams));
        }
        
        private void ClearChild(GameObject _go)
        {
            if (_go == null)
                return;
            // Object.Destroy is deferred to the end of the frame, so childCount and the child
            // indices stay stable while this loop runs.
            for (int i = 0; i < _go.transform.childCount; i++)
            {
                GameObject go = _go.transform.GetChild(i).gameObject;
                if (go != null)
                    GameObject.Destroy(go);
            }
        }

        private void RefreshTeamModel(int[] newTeams)
        {
            ClearChild(teamParent);
            mTeamUnitMap.Clear();
            // Keeps the caller's array itself rather than a copy, so later changes the caller
            // makes to it show up here.
            mCurAttackTeam = newTeams;
            CreateTeamModel();
        }

        /// <summary>
        /// Has no ContainsKey check because RefreshTeamModel has just added a unit for every slot
        /// of the same array, so it expects to run after that rebuild.
        /// </summary>
        public IEnumerator RefreshTeamPlayer(int[] newTeams)
        {
            for (int i = 0; i < newTeams.Length; i++)
            {
                int newPlayerId = newTeams[i];
                int index = teamIndex[i];

                if (newPlayerId <= 0)
                {
                    continue;
                }
                yield return mBehavior.StartCoroutine(mTeamUnitMap[index].RefreshCharactor(newPlayerId));    
            }
        }
               
        /// <summary>
        /// True when the lengths differ or the number of occupied slots changes. Example: {5, 0,
        /// ...} against {0, 7, ...} has one occupied slot each, so it returns false even though the
        /// occupied position moved.
        /// </summary>
        private bool IsNeedReposition(int[] newTeams)
        {
            int count = 0;
            int newCount = 0;
            if (newTeams.Length != mCurAttackTeam.Length)
            {
                return true;
            }

            for (int i = 0; i < mCurAttackTeam.Length; i++)
            {
                if (mCurAttackTeam[i] > 0)
                {
                    count++;
                }

                if (newTeams[i] > 0)
                {
                    newCount++;
                }
            }
            return count != newCount;
        }

        /// <summary>
        /// Called back by each unit. A GameObject without a HeroModel leaves the stored model in
        /// place, so the last unit that reported one is kept.
        /// </summary>
        public void SetHeroModel(GameObject go)
        {
            if(go.GetComponent<HeroModel>() != null)
            {
                mHeroModel = go.GetComponent<HeroModel>();
            }
        }

        private void PutOnHeroEquip(int equipId)
        {
           
        }
       

        /// <summary>
        /// Does nothing until some unit has passed a HeroModel to SetHeroModel.
        /// </summary>
        private void TakeOffHeroEquip(HeroEquipmentEnum equipType)
        {
            if(mHeroModel != null)
            {
                CharactorFactory.GetInstance().TakeOff(mHeroModel, equipType);
            }

        }

        /// <summary>
        /// The owner must call this to remove the two listeners added in the constructor; the same
        /// method groups are passed so that the removal matches the registration.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int>("puton_equip", PutOnHeroEquip);
            EventNotificationCenter.GetInstance().RemoveListener<HeroEquipmentEnum>("takeoff_equip", TakeOffHeroEquip);
        }
    }
}
