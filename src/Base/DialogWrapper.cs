/*
 * Holds one dialog line: a screen position, a language key for its text, an image/role id and a
 * mask flag. It is built either from a position and key or from a JSON record with id, position,
 * content and image fields. The content key becomes displayed text only when GetDialogContent is
 * called.
 */
using UnityEngine;

namespace Base
{
    public class DialogWrapper {
        public const string ID_KEY = "id";
        public const string CONTENT_KEY = "content";
        public const string POSITION_KEY = "position";
        public const string IMAGE_KEY = "image";

        public DialogPos mDialogPos;
        protected int mDialogId;
        protected string mContentKey;
        protected string mRoleId;
        protected bool mIsMask;

        public DialogWrapper (DialogPos pos, string content) {
            mDialogPos = pos;
            mContentKey = content;
        }

        /// <summary>
        /// The position integer is cast straight to DialogPos, so it must match that enum's values;
        /// the other constructor leaves the id at 0 and the image null.
        /// </summary>
        public DialogWrapper (JsonValue data) {
            mDialogId = data.Get(ID_KEY).GetInt();
            mDialogPos = (DialogPos)(data.Get(POSITION_KEY).GetInt());
            mContentKey = data.Get(CONTENT_KEY).GetString();
            mRoleId = data.Get(IMAGE_KEY).GetString();
        }

        public bool IsMask() {
            return mIsMask;
        }

        /// <summary>
        /// Returns this so the call can be chained onto construction.
        /// </summary>
        public DialogWrapper SetIsMask(bool isMask) {
            mIsMask = isMask;
            return this;
        }

        public int GetDialogId() {
            return mDialogId;
        }

        public DialogPos GetDialogPosition() {
            return mDialogPos;
        }

        public string GetDialogContent() {
            return LanguageManager.GetInstance().GetText(mContentKey);
        }

        public string GetDialogImage() {
            return mRoleId;
        }
    };
}
