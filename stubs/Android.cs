// Stands in for Android's Java bridge, which can't run here: each call is logged, and one that
// returns an object returns a new AndroidJavaObject named for it.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected string className;

		protected AndroidJavaObject() { }

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Debug.Log("new " + className + "(" + string.Join(", ", args) + ")");
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Debug.Log(className + "." + fieldName);
			return Returned<FieldType>(fieldName);
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log(className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return Returned<ReturnType>(methodName);
		}

		T Returned<T>(string member)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { className = className + "." + member } : default(T);
		}

		public override string ToString()
		{
			return className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			this.className = className;
		}
	}
}
