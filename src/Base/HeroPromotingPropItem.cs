/*
 * One property icon of a star promotion, with a sprite named from the property type and star. A
 * large variant also shows a localized description and resizes the icon. Refresh stores the type
 * and star that RefreshBigItem reuses later, so Refresh must be called first.
 */
using UnityEngine ;

namespace Base
{
    public class HeroPromotingPropItem
    {
		public UISprite propSprite ;
        public UILabel propDescLabel;

        private const string PROP_STAR_SIGN = "_";
        private const string PROP_DESC = "hero_star_prop_desc_{0}_{1}";
        private int mStar;
        private int mPropType;

		private LSharpBehavior mBehavior;
		
        public HeroPromotingPropItem( LSharpBehavior behavior )
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        private void InitModel(  )
        {
			propSprite = mBehavior.GetSprite( "HeroInfo_PromotingItem_Icon" );
            propDescLabel = mBehavior.GetLabel("HeroInfo_PromotingItemDesc_Lab");
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(mBehavior.gameObject).onClick = OnShowDetail;
        }

        /// <summary>
        /// Takes the template first and the parent second, the reverse of the sibling item
        /// controllers.
        /// </summary>
        public static HeroPromotingPropItem Create( GameObject itemObj , GameObject parentObj )
        {
			GameObject controllerObj = NGUITools.AddChild( parentObj , itemObj );
            controllerObj.SetActive( true );
			HeroPromotingPropItem controller = BaseBehavior.GetControllerObj<HeroPromotingPropItem>( controllerObj );
            return controller;
        }

        public void Refresh(int propType , int star )
        {
            mPropType = propType;
            mStar     = star;
            // Example: type 5 and star 2 give the sprite name "5_2".
            propSprite.spriteName = propType + PROP_STAR_SIGN + star;
        }

        public void RefreshBigItem( int sizeVal )
        {
            RefreshPropDesc( mPropType , mStar );
            RefreshIconSize( sizeVal );
        }

        public void RefreshPropDesc( int prop , int star )
        {
            propDescLabel.gameObject.SetActive( true );
            // The format places star before property, the opposite of the parameter order.
            var propDesc = LanguageManager.GetInstance().GetText( string.Format( PROP_DESC , star , prop ) );
            propDescLabel.text = propDesc;
        }

        public void RefreshIconSize( int val )
        {
            // Width and height get the same value, so the icon comes out square.
            propSprite.width  = val;
            propSprite.height = val;
        }

        private void OnShowDetail( GameObject go )
        {
        }
    }

}
