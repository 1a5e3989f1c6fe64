/*
 * Holds one grapple fight log entry parsed from server JSON. The constructor reads every field
 * once from a fixed key, and each field has a read-only getter, so an entry cannot change after it
 * is built. The fields form two parallel groups read from keys starting with "b" and "t". The b
 * group has one extra field, from "bSAS", with no matching t field.
 */
using Base;

namespace Base
{
    public class GrappleLogsInfo
    {
        /// <summary>
        /// Read as a long, unlike most of the other numeric fields.
        /// </summary>
        long mId;
        string mBGpId;
        string mBN;
        int mBH;
        int mBI;
        int mBL;
        int mBC;
        int mBVL;
        /// <summary>
        /// Kept as a raw JsonValue rather than converted, so readers must parse it themselves; mTB
        /// is handled the same way.
        /// </summary>
        JsonValue mBB;
        int mBS;
        int mBAS;
        int mBSAS;
        string mTGpId;
        string mTN;
        int mTH;
        int mTI;
        int mTL;
        int mTC;
        int mTVL;
        JsonValue mTB;
        int mTS;
        int mTAS;
        /// <summary>
        /// Stored as the int from "isWin", not as a bool.
        /// </summary>
        int mIsWin;
        /// <summary>
        /// Read as a long from "createdAt".
        /// </summary>
        long mCreatedAt;

        /// <summary>
        /// Each key is read directly with no defaults, so the entry holds whatever the Get and
        /// conversion calls return for a missing key.
        /// </summary>
        public GrappleLogsInfo(JsonValue json)
        {
            mId = json.Get("id").GetLong();
            mBGpId = json.Get("bGpId").GetString();
            mBN = json.Get("bN").GetString();
            mBH = json.Get("bH").GetInt();
            mBI = json.Get("bI").GetInt();
            mBL = json.Get("bL").GetInt();
            mBC = json.Get("bC").GetInt();
            mBVL = json.Get("bVL").GetInt();
            mBB = json.Get("bB");
            mBS = json.Get("bS").GetInt();
            mBAS = json.Get("bAS").GetInt();
            mBSAS = json.Get("bSAS").GetInt();
            mTGpId = json.Get("tGpId").GetString();
            mTN = json.Get("tN").GetString();
            mTH = json.Get("tH").GetInt();
            mTI = json.Get("tI").GetInt();
            mTL = json.Get("tL").GetInt();
            mTC = json.Get("tC").GetInt();
            mTVL = json.Get("tVL").GetInt();
            mTB = json.Get("tB");
            mTS = json.Get("tS").GetInt();
            mTAS = json.Get("tAS").GetInt();
            mIsWin = json.Get("isWin").GetInt();
            mCreatedAt = json.Get("createdAt").GetLong();
        }

        public long GetId()
        {
            return mId;
        }

        public string GetBGpId()
        {
            return mBGpId;
        }

        public string GetBN()
        {
            return mBN;
        }

        public int GetBH()
        {
            return mBH;
        }

        public int GetBI()
        {
            return mBI;
        }

        public int GetBL()
        {
            return mBL;
        }

        public int GetBC()
        {
            return mBC;
        }

        public int GetBVL()
        {
            return mBVL;
        }

        public JsonValue GetBB()
        {
            return mBB;
        }

        public int GetBS()
        {
            return mBS;
        }

        public int GetBAS()
        {
            return mBAS;
        }

        public int GetBSAS()
        {
            return mBSAS;
        }

        public string GetTGpId()
        {
            return mTGpId;
        }
        public string GetTN()
        {
            return mTN;
        }
        public int GetTH()
        {
            return mTH;
        }
        public int GetTI()
        {
            return mTI;
        }
        public int GetTL()
        {
            return mTL;
        }
        public int GetTC()
        {
            return mTC;
        }
        public int GetTVL()
        {
            return mTVL;
        }
        public JsonValue GetTB()
        {
            return mTB;
        }
        public int GetTS()
        {
            return mTS;
        }
        public int GetTAS()
        {
            return mTAS;
        }

        public int GetIsWin()
        {
            return mIsWin;
        }
        public long GetCreatedAt()
        {
            return mCreatedAt;
        }

    }
}
