using UnityEngine;
using System.Globalization;

//custom methods extensions
public static class Extension{

	//We saves colors to save so need unparse them for prowork.
	//Getting string like a 1,1,1,0.5f and unparsing to Unity.Color struct
	public static Color ParseColor(string s){

		string[] bytes = s.Split (',');

		Color c = Color.white;

		//in some cases unity color unparsing to wrong color, does we need to
		//do safe cheking
		if (bytes.Length == 4) {
			float.TryParse (bytes [0], NumberStyles.Float, CultureInfo.InvariantCulture, out c.r);
			float.TryParse (bytes [1], NumberStyles.Float, CultureInfo.InvariantCulture, out c.g);
			float.TryParse (bytes [2], NumberStyles.Float, CultureInfo.InvariantCulture, out c.b);
			float.TryParse (bytes [3], NumberStyles.Float, CultureInfo.InvariantCulture, out c.a);
		}

		return c;
	}

	public static bool CompareTypeOfObject(object t1, object t2){
		return t1.GetType() == t2.GetType();
	}

	public static bool CompareType(System.Type t1, System.Type t2){
		return t1 == t2;
	}

	public static GameObject SpawnGameObject(GameObject obj,Vector3 position,Quaternion rotation){

		return Object.Instantiate (obj, position, rotation) as GameObject;
	}
}
