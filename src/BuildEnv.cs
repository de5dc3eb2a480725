/*
 * Asset holding the chosen game environment, together with enums that name build modes and
 * per-platform output kinds.
 */
using UnityEngine;

namespace LANNOLIX.Build
{
	[CreateAssetMenu(fileName = "BuildEnv", menuName = "SES/Build Tools/BuildEnv(Base)", order = 2)]
	public class BuildEnv : ScriptableObject
	{
		public enum EditorBuildOptions
		{
			DryRun,
			LiveBuild,
		}

		public enum GameEnv
		{
			DEV,
			STAGE,
			PROD,
			LIVE
		}

		public enum NintendoSwitchBuildOutput
		{
			ZIP,
			NSP,
		}

		public enum AndroidBuildOutput
		{
			AndroidStudioProject,
			APK
		}

		public enum IOSBuildOutput
		{
			XcodeProject,
		}

		public enum MacOSXOutput
		{
			APP,
			XcodeProject
		}

		public enum WindowsBuildOutput
		{
			EXE
		}

		public GameEnv gameEnv;

		/// <summary>
		/// Creates an in-memory instance that is not saved as an asset, and its gameEnv starts at
		/// DEV, the first enum member.
		/// </summary>
		public static BuildEnv Make()
		{
			return CreateInstance<BuildEnv>();
		}
	}
}
