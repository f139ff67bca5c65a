/*
 * Declares two hook interfaces. UnityEngine.Object is spelled out because importing both
 * UnityEngine and System makes a bare Object ambiguous.
 */
using UnityEngine;
using System;

namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string GetParameterValue ( string Param );
	}	
	
	public interface IResourceManager_Bundles
	{
		UnityEngine.Object LoadFromBundle( string path, Type assetType );
	}
}
