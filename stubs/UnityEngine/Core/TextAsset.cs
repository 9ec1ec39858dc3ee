// Stand-in for Unity's TextAsset: the text of a Resources file.
namespace UnityEngine {
    public class TextAsset : Object {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }
}
