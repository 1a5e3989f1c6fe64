/*
 * Holds the values shown on the reward character panel: name, level, nature number, model id, star
 * count, a prebuilt star string and whether the reward counts as an advancement. The reward
 * controller's factory methods fill it and RefreshView reads it; no property checks its value.
 */
using System;

namespace Base{
    public class RewCharactorModel{

        /// <summary>
        /// Lv starts at 0, and Name and StarStr start as empty strings, so an unfilled model shows
        /// level 0 and blank text rather than null.
        /// </summary>
        private int mLv=0;
        private int mNature;
        private int mStar;
        private int mModelId;
        private bool mIsAdv;
        private string mName=string.Empty;
        private string mStarStr=string.Empty;
        public RewCharactorModel(){

        }
        
        public bool IsAdv{
            set{
                this.mIsAdv=value;
            }get{
                return this.mIsAdv;
            }
        }

        public int ModelId{
            set{
                this.mModelId=value;
            }get{
                return this.mModelId;
            }
        }
        public String Name{
            set{
                this.mName=value;
            }get{
                return this.mName;
            }
        }

        public int Lv{
            set{
                this.mLv=value;
            }get{
                return this.mLv;
            }
        }

        public int Nature{
            set{
                this.mNature=value;
            }get{
                return this.mNature;
            }
        }

        public int Star{
            set{
                this.mStar=value;
            }get{
                return this.mStar;
            }
        }
        public String StarStr{
            set{
                this.mStarStr=value;
            }get{
                return this.mStarStr;
            }
        }
        
    }
}
