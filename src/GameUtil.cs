/*
 * Stateless static helpers: reparenting with a transform reset, random seeding, binary save and
 * load under the app's persistent data folder, time and color conversions, a Hermite curve point,
 * and destroying or recolouring a hierarchy. SaveToFile and LoadFromFile form a pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class GameUtil {

	public static void 	Swap<T>( ref T lhs, ref T rhs ) 
	{
		T tmp = lhs;
		lhs = rhs;
		rhs = tmp;
	}

	public static void 		ResetTransform( Transform tr )
	{
		tr.localScale = Vector3.one;
		tr.localRotation = Quaternion.identity;
		tr.localPosition = Vector3.zero;
	}
	
	public static void 		RandomInit()
	{
		System.DateTime epochStart = new System.DateTime(2010, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		// The seed is the whole seconds elapsed since a fixed UTC moment, so two calls in the same
		// second seed Random identically.
		int timestamp = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
		UnityEngine.Random.InitState(timestamp);
	}

	public static void 		TransformSetParent(Transform parent, Transform child)
	{
		child.SetParent(parent);
		// The reset comes after SetParent, so the child ends at the parent's origin with unit
		// scale and no rotation in its new local space.
		ResetTransform(child);
	}
	
	public static string	GetSaveFileNameWithPath(string saveFileName)
	{
		return Application.persistentDataPath + "/" + saveFileName;
	}

	/// <summary>
	/// An object saved by SaveToFile; null when there is no such file.
	/// </summary>
	public static T LoadFromFile<T>(string strPath) where T : class
	{
		if (File.Exists(strPath) == false)
		{
			return null;
		}

		using (FileStream file = File.Open(strPath, FileMode.Open))
		{
			// The cast throws if the file holds an object of another type.
			return (T)new BinaryFormatter().Deserialize(file);
		}
	}

	public static void SaveToFile(object obj, string strPath)
	{
		using (FileStream file = File.Create(strPath))
		{
			new BinaryFormatter().Serialize(file, obj);
		}
	}

	public static string TimeToString(int nTime)
	{
		string strRemainTime = "__:__";
		if (nTime > 0)
        {
			int nMinute = nTime / 60;
			int nSec = nTime % 60;
			// Minutes are capped so the text keeps two digits: 125 gives 02:05, 6000 gives 100
			// minutes shown as 99:00, and zero or less stays __:__.
			nMinute = System.Math.Min(nMinute, 99);
			strRemainTime = string.Format("{0:00}:{1:00}", nMinute, nSec);
		}
		return strRemainTime;
	}

	/// <summary>
	/// G holds the start point, end point, start tangent and end tangent; t 0 returns G[0] and t 1
	/// returns G[1].
	/// </summary>
	public static Vector2 HermiteSpline(Vector2[] G, float t) 
	{
		Vector2 p = new Vector2 ();
		float t2 = t * t;
		float t3 = t2 * t;
		for (int i = 0; i < 2; i++) 
		{
			// Hermite Function
			p [i] = G [0] [i]*(2 * t3 - 3 * t2 + 1) + G [1] [i] * (-2 * t3 + 3 * t2) + G [2] [i] * (t3 - 2 * t2 + t) + G [3] [i] * (t3 - t2);
		}
		return p;
	}

	public static void DestroyAllChildren(GameObject parentObject)
    {
        for (int a = 0; a < parentObject.transform.childCount; a++)
        {
            Transform trChild = parentObject.transform.GetChild(a);
            // Destroy takes effect at the end of the frame, so childCount stays fixed while this
            // loop runs.
            UnityEngine.Object.Destroy(trChild.gameObject);
        }
    }

	public static void DestroyObject(GameObject rmObject)
    {
		UnityEngine.Object.Destroy(rmObject);
        // Detaching removes the object from its parent's children now, since the Destroy call
        // itself only completes later.
        rmObject.transform.parent = null;
    }

	public static Color 	GetColorByInt( uint nHexaColor )
	{
		// Bytes are read as RGBA from high to low, e.g. 0xFF0000FF gives opaque red.
		return new Color((float)((nHexaColor & 0xff000000u) >> 24) / 255.0f,
					     (float)((nHexaColor & 0x00ff0000u) >> 16) / 255.0f, 
		                 (float)((nHexaColor & 0x0000ff00u) >> 8) / 255.0f, 
		                 (float)((nHexaColor & 0x000000ffu) >> 0) / 255.0f);
	}

	public static void 	RecoverOriginColor( GameObject targetObject )
	{
		// Depth-first walk over the whole hierarchy with an explicit stack, restoring every
		// ColorBackup it meets.
		Stack<GameObject> stk_object = new Stack<GameObject>();
		stk_object.Push (targetObject);

		while(stk_object.Count > 0)
		{
			GameObject go_pop = stk_object.Pop();
			ColorBackup colorBack = go_pop.GetComponent<ColorBackup>();
			if(colorBack != null)
			{
				colorBack.RecoverColor();
			}

			if(go_pop.transform.childCount > 0)
			{
				for(int a=0; a<go_pop.transform.childCount; a++)
				{
					stk_object.Push(go_pop.transform.GetChild(a).gameObject);
				}
			}
		}
	}
}
