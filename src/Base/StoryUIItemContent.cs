/*
 * Plain data holders for stage nodes. StoryUIItemController.Init copies the parent, prefab,
 * config, record, index, level limit, type and open flag out of StoryUIItemContent.
 */
namespace Base
{
    public class StoryUIItemContent
    {
        public UnityEngine.GameObject parent;
        public UnityEngine.GameObject prefab;
        public StoryUIConfig config;
        public StoryUIInfo info;
        public int index;
        public int limitLevel;
        public int type;
        public bool isOpen;
    }

    public class StoryUISmallItemContent
    {
        public UnityEngine.GameObject parent;
        public UnityEngine.GameObject prefab;
        public StoryUISmallConfig config;
        public int index;
        public bool isOpen;
        public bool isCanOpen;
    }
}
