using UnityEngine;
using System.Collections.Generic;

namespace BraroVia.Utility {
	/// <summary>
	/// Pooled object. attach this to all object you will create to reuse them and make gameplay memory subffisant.
	/// </summary>
	public class ObjectPool : MonoBehaviour
	{
		private bool _isPooled;

		/// <summary>
		/// Pool the specified component.
		/// </summary>
		/// <param name="c">Component.</param>
		public static ObjectPool Pool(List<ObjectPool> c){
			foreach(var com in c){
				if(com._isPooled){
					com._isPooled = false;
					com.gameObject.SetActive(true);
					return com;
				}
			}

			return null;
		}

		public static ObjectPool Return(ObjectPool c){
			c._isPooled = true;
			c.gameObject.SetActive(false);
			return c;
		}

		public static ObjectPool Add(List<ObjectPool> c, ObjectPool component, bool active = true){
			component._isPooled = !active;
			component.gameObject.SetActive(active);
			c.Add(component);
			return component;
		}
	}
}
