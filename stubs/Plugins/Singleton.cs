// Stand-in for the third-party ad/analytics plug-in's singleton pattern (SA.Pattern), not the real plug-in.
using UnityEngine;

namespace SA.Pattern
{
	public static class Singleton<T> where T : class
	{
		static T instance;

		// Created on first use: a MonoBehaviour on a new GameObject named after T, kept across scene
		// loads; any other type with its parameterless constructor.
		public static T Instance
		{
			get
			{
				if (instance == null || (instance is Object o && o == null))
				{
					if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
					{
						GameObject go = new GameObject(typeof(T).Name);
						Object.DontDestroyOnLoad(go);
						instance = go.AddComponent(typeof(T)) as T;
					}
					else
						instance = System.Activator.CreateInstance<T>();
				}
				return instance;
			}
		}
	}
}
