/*
 * Creates one T through Activator the first time Instance is read and returns that same object on
 * later reads; T needs a parameterless constructor.
 */
using UnityEngine;
using System;

namespace NORDEREN
{
	public class SingletonClass<T>
	{
		protected static T _instance;
		
        public static T Instance
		{
			get
			{
				if(SingletonClass<T>._instance == null)
				{
					SingletonClass<T>._instance = Activator.CreateInstance<T>();
				}
				return SingletonClass<T>._instance;
			}
		}
	}
}
