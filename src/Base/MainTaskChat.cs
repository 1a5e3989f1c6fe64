/*
 * Holds one dialogue line read from JSON. Init copies id, step, image, content, anchor and name
 * from the given object, reading four of them as ints and two as strings.
 */
using System.Text;

namespace Base
{
    /// <summary>
    /// 对话数据
    /// </summary>
    public class MainTaskChat
    {
        public int id;
        public int step;
        public int image;
        public string content;
        public int anchor;
        public string name;

        public MainTaskChat()
        {
        }
        public void Init(JsonValue json)
        {
            id = json.Get("id").GetInt();
            step = json.Get("step").GetInt();
            image = json.Get("image").GetInt();
            content = json.Get("content").GetString();
            anchor = json.Get("anchor").GetInt();
            name = json.Get("name").GetString();
        }
    }
}
