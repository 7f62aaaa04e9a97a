/*
 * Static helpers for a Unity scene. They search descendants by name, depth first, for a transform
 * or its component, and switch objects active only when the state changes. They also make an MD5
 * hex digest, tear down child objects, compare gradient fillings, texture fillings and colors by
 * value, and apply the text tag and layer when settings allow. The methods share no state.
 * FindDeepChildComp builds on FindDeepChild, and EqualGradientColor builds on EqualColor.
 */
using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
	public class Tools
	{
		


		/// <summary>
		/// Checks the target's direct children with Transform.Find first, then recurses into each
		/// child in order, so at every level a node's own children are matched before anything
		/// deeper. With includeInactive false, an inactive object is neither returned nor descended
		/// into. The first match found is returned, or null when none exists.
		/// </summary>
		public static Transform FindDeepChild(GameObject _target, string _childName, bool includeInactive=true)
		{
			Transform resultTrs = null;
			resultTrs = _target.transform.Find(_childName);
			// A direct match that is inactive is dropped so the recursive search below can still
			// find an active object with the same name deeper down.
			if (resultTrs != null && !includeInactive && !resultTrs.gameObject.activeSelf)
				resultTrs = null;
			if (resultTrs == null)
			{
				foreach (Transform trs in _target.transform)
				{
					if (!includeInactive&&!trs.gameObject.activeSelf)
					{
						continue;
					}
					resultTrs = FindDeepChild(trs.gameObject, _childName, includeInactive);
					if (resultTrs != null)
						return resultTrs;
				}
			}
			return resultTrs;
		}
		public static T FindDeepChildComp<T> (GameObject _target, string _childName, bool includeInactive=true) where T:Component
        {
			Transform resultTrs = FindDeepChild(_target, _childName, includeInactive);
			// Returns null both when no object has the name and when the object found has no T
			// component.
			if (resultTrs != null)
				return resultTrs.gameObject.GetComponent<T>();
			return null;
		}
		public static T FindDeepChildCompSys<T>(GameObject _target, bool includeInactive=true) where T:Component
		{
			// Sys Component
			if (_target == null)
				return null;
			// GetComponentInChildren checks the target itself before its descendants, and unlike
			// the methods above it ignores names entirely.
			return _target.transform.GetComponentInChildren<T>(includeInactive);
		}

	    public static bool SetActive(Component com, bool active=true)
	    {
	        // Returns true only when the active state actually changed, so a null argument or an
	        // object already in the requested state gives false.
	        if (com!=null&&com.gameObject.activeSelf!=active)
	        {
	            com.gameObject.SetActive(active);
	            return true;
	        }
	        return false;
	    }
	    public static bool SetActive(GameObject g, bool active=true)
	    {
	        if (g!=null&&g.activeSelf!=active)
	        {
	            g.SetActive(active);
	            return true;
	        }
	        return false;
	    }
	    /// <summary>
	    /// 转成MD5
	    /// </summary>
	    /// <param name="str"></param>
	    /// <returns></returns>
	    public static string StrToMD5(string str)
	    {
	        byte[] data = System.Text.Encoding.UTF8.GetBytes(str);

	        System.Security.Cryptography.MD5CryptoServiceProvider provider = new System.Security.Cryptography.MD5CryptoServiceProvider();
	        byte[] crypt = provider.ComputeHash(data);

	        System.Text.StringBuilder sb = new System.Text.StringBuilder();
	        for (int i = 0; i < crypt.Length; i++)
	        {
	            // Each of the 16 hash bytes becomes two lowercase hex digits, giving a
	            // 32-character string.
	            sb.Append(crypt[i].ToString("x2"));
	        }
	        return sb.ToString().ToLower();
	    }
	    internal static void DestroyChild(Transform tran)
	    {
	        if (tran!=null)
	        {
	            // Walks from the last child down because detaching a child removes it from the
	            // child list at once, while Destroy only takes effect later; the lower indices
	            // stay valid throughout.
	            for (int i = tran.childCount - 1; i >= 0; i--)
	            {
	                Transform child = tran.GetChild(i);
	                child.parent = null;
	                UnityEngine.Object.Destroy(child.gameObject);
	            }
	        }
	    }

	    internal static bool EqualGradientColor(GradientColor compare1, GradientColor compare2)
	    {
	        bool isEqual = false;
	        // Stops are compared pairwise by index, so the same stops in a different order count
	        // as different, and two gradients with matching settings and no stops are equal.
	        if (compare1.angle == compare2.angle && compare1.graidentType == compare2.graidentType && compare1.direction == compare2.direction &&  compare1.aperture.Count == compare2.aperture.Count)
	        {
	            isEqual = true;
	            for (int i = 0; i < compare2.aperture.Count; i++)
	            {
	                if (EqualColor(compare1.aperture[i].color, compare2.aperture[i].color) && compare1.aperture[i].position == compare2.aperture[i].position)
	                    isEqual = true;
	                else
	                {
	                    isEqual = false;
	                    break;
	                }
	            }
	        }
        return isEqual;
	    }

	    internal static bool EqualTexture(FillingTexture compare1, FillingTexture compare2)
	    {
	        return compare1.alpha == compare2.alpha && compare1.path == compare2.path;
	    }

	    public static bool EqualColor(Color32 color1,Color32 color2)
	    {
	        return color1.r == color2.r && color1.g == color2.g && color1.b == color2.b && color1.a == color2.a;
	    }

	    internal static void SetTagLayer(GameObject obj)
	    {
	        // Does nothing unless the global setting allows it, leaving the object's existing tag
	        // and layer untouched.
	        if (Text3DSetting.CanSetTagAndLayer&&obj!=null)
	        {
	            obj.tag = Text3DSetting.TextTag;
                obj.layer = LayerID.LayerText3D;
	        }
	    }
	}
}
