// Stand-in for the JSONObject parser plug-in: fields of a JSON text, parsed with LitJson.
using LitJson;

public class JSONObject
{
    readonly JsonData d;
    JSONObject(JsonData d) { this.d = d; }
    public JSONObject(string json) : this(JsonMapper.ToObject(json)) { }
    public JSONObject GetField(string name) { return d != null && d.IsObject && d.ContainsKey(name) ? new JSONObject(d[name]) : null; }
    public string str { get { return d != null && d.IsString ? (string)d : null; } }
}
