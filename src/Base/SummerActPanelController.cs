/*
 * Holds one static, initially empty list of ints shared by every user of the class.
 */
using System.Collections.Generic;

namespace Base
{
    public class SummerActPanelController
    {
        public static List<int> mCanOpenList = new List<int>();
    }
}
