/// <summary>
/// Resources以下のパス定義.
/// </summary>
public static class ResourcesPath
{
	/// <summary>
	/// Each constant is a Resources.Load path, relative to a Resources folder and without
	/// extension; the class nesting mirrors the folders.
	/// </summary>
	public static class Prefabs
	{
		public static class Menu
		{
			public static class Splash
			{
				public const string Logo = "Prefabs/Menu/Splash/Logo";
			}
			/// <summary>
			/// GchLogo has its own folder apart from Splash, though both prefabs are named Logo.
			/// </summary>
			public static class GchLogo
			{
				public const string Logo = "Prefabs/Menu/GchLogo/Logo";
			}
			public static class Title
			{
				public const string Main = "Prefabs/Menu/Title/Main";
			}
			public static class Gacha
			{
				public const string Main = "Prefabs/Menu/Gacha/Main";
				public const string GetCoin = "Prefabs/Menu/Gacha/GetCoin";
				public const string LoginBonus = "Prefabs/Menu/Gacha/LoginBonus";
				public const string WatchedMovie = "Prefabs/Menu/Gacha/WatchedMovie";
			}
			public static class Collection
			{
				public const string Main = "Prefabs/Menu/Collection/Main";
				public const string NowLoading = "Prefabs/Menu/Collection/NowLoading";
				public const string EvaluationLink = "Prefabs/Menu/Collection/EvaluationLink";
			}
			public static class MiniGame
			{
				public const string Main = "Prefabs/Menu/MiniGame/Main";
				/// <summary>
				/// Gacha and MiniGame each have their own GetCoin and WatchedMovie prefabs; the
				/// names match but the paths differ.
				/// </summary>
				public const string GetCoin = "Prefabs/Menu/MiniGame/GetCoin";
				public const string WatchedMovie = "Prefabs/Menu/MiniGame/WatchedMovie";
			}
		}
	}
}
