/*
 * Controls one eidolon slot on a dispatch panel for the gold mine, macrotia or shrine, chosen by
 * the name prefix preStr. Init binds the prefixed controls, shows the eidolon icon or hides it,
 * and shows either the add sign or the VIP limit depending on isLock. A click on the slot opens
 * the list panel that matches the prefix and passes num_ as the dispatch limit along with this
 * item. Shrine slots also get an experience bar and label, which ExpMax, NoExp and ExpNotMax
 * switch between; those methods need InitShrineInfo to have run.
 */
using UnityEngine;
namespace Base
{
   public class GoldEidolonItemController
   {
      public GameObject limitObj_;			// vip限制的gameObject
      public UISprite eidolonIcon_;		// 精灵的icon
      public GameObject eidolonAddIcon_;	// 解锁显示的图标
      public UILabel vipLimitLabel_;		// vip限制显示lable
      public UILabel expMarkLabel_;
      public GameObject greenUpMark_;
      public GameObject maxMark_;
      public UISlider itemSlider_;
      public UIWidget silderMaxFor_;
      public UIWidget silderNotMax_;
      public DispatchBasePanelController disC_;

      private int num_;
      private int eidolonId_;
      private LSharpBehavior behavior_;		// 管理当前物体的behavior，用来初始化各物体;
      private string preStr_;
      public string state;

      public GoldEidolonItemController(LSharpBehavior behavior)
      {
         behavior_=behavior;
      }

      public void Init(JsonValue json ,int limit,string preStr,DispatchBasePanelController disC,bool isLock,int num)
      {
         preStr_=preStr;
         disC_=disC;
         num_=num;
         limitObj_=behavior_.GetCtrl(preStr+"eidolon_vip_limit_sprite");
         vipLimitLabel_=behavior_.GetLabel(preStr+"eidolon_vip_limit_value");
         eidolonAddIcon_=behavior_.GetCtrl(preStr+"eidolon_add_sign_sprite");
         eidolonIcon_=behavior_.GetSprite(preStr+"eidolon_icon_sprite");

         eidolonId_=json.Get("eidolonId").GetInt();            // 获得精灵id            

         // Only ids from 70001 to 70999 get an icon; any other id, such as 0, hides it.
         if(eidolonId_>70000 && eidolonId_<=70999)
         {
            eidolonIcon_.GetComponent<KnapsackIconView>().Refresh(eidolonId_, false);      // 设置精灵icon的值            
         }
         else
         {
            eidolonIcon_.gameObject.SetActive(false);
         }

         // isLock true hides the VIP limit marker and keeps the add sign; false hides the add sign
         // and shows the VIP level needed, formatted from limit.
         if(isLock)
         {
            limitObj_.SetActive(false);
         }
         else
         {
            eidolonAddIcon_.SetActive(false);
            vipLimitLabel_.text=string.Format(LanguageManager.GetInstance().GetText("base_eidolon_vip_limit_value"),limit.ToString());
         }

         // The whole slot object is the click target.
         UIEventListener.Get(behavior_.gameObject).onClick=OnEidolonList;  //精灵对应按钮响应事件

         if(preStr_==DispatchEidolonManager.GetInstance().GetPreShrine())
         {
            InitShrineInfo();
         }

      }

      // 派遣精灵点击的响应事件
      private void OnEidolonList(GameObject go)
      {
         // The prefix comparisons pick the panel; a prefix that matches none of them opens
         // nothing.
         if(preStr_==DispatchEidolonManager.GetInstance().GetPreMacrotia())
         {
            GameObject panelObj=AssetBundleLoad.Instance.CreateGameObject("macrotiaEidolonListPanel");
            MacrotiaEidolonListController listController=BaseBehavior.GetControllerObj<MacrotiaEidolonListController>(panelObj);
            listController.Init(num_,this);
         }
         // 金矿
         else if(preStr_==DispatchEidolonManager.GetInstance().GetPreGold())
         {
            GameObject panelObj=AssetBundleLoad.Instance.CreateGameObject("goldEidolonListPanel");
            GoldEidolonListController listController=BaseBehavior.GetControllerObj<GoldEidolonListController>(panelObj);
            listController.Init(num_,this);
         }
         // 圣殿
         else if(preStr_==DispatchEidolonManager.GetInstance().GetPreShrine())
         {
            GameObject panelObj=AssetBundleLoad.Instance.CreateGameObject("shrineEidolonListPanel");
            ShrineEidolonListController listController=BaseBehavior.GetControllerObj<ShrineEidolonListController>(panelObj);
            listController.Init(num_,this);
         }

      }

      private void InitShrineInfo()
      {
         // Unlike the names in Init, shrine control names are looked up without the prefix.
         expMarkLabel_=behavior_.GetLabel("shrine_item_exp_mark_label");										//经验值
         greenUpMark_=behavior_.GetCtrl("shrine_item_up_mark_green");											// 经验上涨标志
         maxMark_=behavior_.GetCtrl("shrine_item_exp_max_sprite");												// 经验满标志
         silderMaxFor_=behavior_.GetWidget("shrine_advanceFore_sprite_max");
         silderNotMax_=behavior_.GetWidget("shrine_advanceFore_sprite");
         itemSlider_=behavior_.GetCtrl("shrine_item_slider").GetComponent<UISlider>();						//滑动条


         // Id 0 hides every experience widget.
         if(eidolonId_==0)
         {
            expMarkLabel_.gameObject.SetActive(false);
            itemSlider_.gameObject.SetActive(false);
            maxMark_.SetActive(false);
            greenUpMark_.SetActive(false);
         }
         else
         {
            itemSlider_.value=EidolonManager.GetInstance().GetCurrentEidolonExpPercent(eidolonId_);
         }

      }

      public void ExpMax()					// 经验满的情况
      {
         RefreshItemState(true,false);
         int time=DispatchEidolonManager.GetInstance().GetShrineMaxTimeGetExp();
         int exp=DispatchEidolonManager.GetInstance().GetShrineEveryUnitsExp();
         // The label shows time × exp per unit: for example, 10 and 5 give +50.
         expMarkLabel_.text="+"+(time*exp);
         // The slider foreground switches to the max-state sprite, and only that sprite is shown.
         itemSlider_.foregroundWidget=silderMaxFor_;
         silderMaxFor_.gameObject.SetActive(true);
         silderNotMax_.gameObject.SetActive(false);

      }

      public void NoExp()
      {
         RefreshItemState(false,false);
         expMarkLabel_.gameObject.SetActive(false);
         itemSlider_.foregroundWidget=silderNotMax_;
         silderMaxFor_.gameObject.SetActive(false);
         silderNotMax_.gameObject.SetActive(true);

      }

      public void ExpNotMax(int lastTime)
      {
         RefreshItemState(false,true);
         // Integer division counts the whole exp periods in lastTime: 125 with a period of 60
         // gives 2, and 2 × 5 exp per unit shows +10.
         int everyTime=lastTime/DispatchEidolonManager.GetInstance().GetShrineEveryTimeGetExp();
         expMarkLabel_.text="+"+everyTime*DispatchEidolonManager.GetInstance().GetShrineEveryUnitsExp();
      }

      /// <summary>
      /// val1 toggles the max mark and val2 the rising mark. The slider and label are always shown,
      /// and the slider value is reloaded.
      /// </summary>
      private void RefreshItemState(bool val1,bool val2)
      {
         maxMark_.SetActive(val1);
         greenUpMark_.SetActive(val2);
         itemSlider_.gameObject.SetActive(true);
         expMarkLabel_.gameObject.SetActive(true);
         itemSlider_.value=EidolonManager.GetInstance().GetCurrentEidolonExpPercent(eidolonId_);
      }

   }
}
