// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject) as far as a share intent
// uses it: the intent keeps its action, type and extras, and startActivity on the current activity
// prints the chooser's title, the subject and the text, as the share sheet shows them; the sheet
// covers the app, which loses its focus until the host gives it back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args) { }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "setAction") _values["action"] = args[0];
            else if (methodName == "setType") _values["type"] = args[0];
            else if (methodName == "putExtra") _values[(string)args[0]] = args[1];
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName != "startActivity") return;
            var chooser = (AndroidJavaObject)args[0];
            var intent = (AndroidJavaObject)chooser._values["intent"];
            PlayerLoop.Print($"share sheet: {chooser._values["title"]}");
            PlayerLoop.Print($"share subject: {intent._values["android.intent.extra.SUBJECT"]}");
            PlayerLoop.Print($"share text: {intent._values["android.intent.extra.TEXT"]}");
            PlayerLoop._broadcast("OnApplicationFocus", false);
        }

        public T GetStatic<T>(string fieldName) => fieldName == "currentActivity"
            ? (T)(object)new AndroidJavaObject("android.app.Activity")
            : (T)(object)(fieldName.StartsWith("ACTION_") ? "android.intent.action." + fieldName.Substring(7) : "android.intent.extra." + fieldName.Substring(6));

        public T CallStatic<T>(string methodName, params object[] args)
        {
            var chooser = new AndroidJavaObject("android.content.Intent");
            chooser._values["intent"] = args[0];
            chooser._values["title"] = args[1];
            return (T)(object)chooser;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
