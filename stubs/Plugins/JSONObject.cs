// Stand-in for the JSONObject parser plug-in: fields of a JSON text, parsed with LitJson.
using LitJson;

public class JSONObject
{
    readonly JsonData d;
    JSONObject(JsonData d) { this.d = d; }
    public JSONObject(string json) : this(JsonMapper.ToObject(json)) { }
    public JSONObject GetField(string name) { return d != null && d.IsObject && d.ContainsKey(name) ? new JSONObject(d[name]) : null; }
    // LitJson's re-encoding of the string, less the quotes (not the text as sent): \" \\ \n stay escaped, \/ becomes /, é and \u00e9 both become \u00E9.
    public string str { get { return d != null && d.IsString ? d.ToJson().Substring(1, d.ToJson().Length - 2) : null; } }
}
