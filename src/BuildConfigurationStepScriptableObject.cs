/*
 * Abstract base for build configuration steps stored as assets. Subclasses must supply their
 * command-line parameters and may override any of three no-op hooks, each of which receives the
 * build parameter table and the GameVersionInfo.
 */
using System.Collections;
using UnityEngine;

namespace LANNOLIX.Build
{
	public abstract class BuildConfigurationStepScriptableObject : ScriptableObject
	{
		public abstract string GetCommandLineParams();

		public virtual void Configure(Hashtable buildParams, GameVersionInfo gameVersionInfo) { }

		public virtual void PostBuild(Hashtable buildParams, GameVersionInfo gameVersionInfo) { }

		public virtual void OnBuildExit(Hashtable buildParams, GameVersionInfo gameVersionInfo) { }
	}
}
