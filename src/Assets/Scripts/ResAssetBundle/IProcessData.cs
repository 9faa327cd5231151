/*
 * Read-only contract giving a type name, a log text and a default UnityEngine.Object to return.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ResAssetBundle
{
	public interface IProcessData
	{
		string Type
		{
			get;
		}

		string LogString
		{
			get;
		}

		UnityEngine.Object DefaultReturn
		{
			get;
		}
	}
}
