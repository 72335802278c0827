/*
 * String keys passed as the type argument of TextureMgr loads; FolderOf turns each into a
 * Resources folder prefix.
 */
namespace KBN
{
	// Resource folders that TextureMgr loads textures, sprites and data from, by kind.
	public class TextureType
	{
		/// <summary>
		/// ABSPATH maps to no prefix, so the name given with it must be a full Resources path.
		/// </summary>
		public const string ABSPATH = "abspath";
		public const string ALLIANCELANGUAGE = "alliancelanguage";
		public const string ATLAS = "atlas";
		public const string AUDIO = "audio";
		public const string AUDIO_PVE = "audio_pve";
		public const string BACKGROUND = "background";
		public const string BUILDING = "building";
		public const string BUILD_ANIMATION = "build_animation";
		public const string BUTTON = "button";
		/// <summary>
		/// DATA, AUDIO, AUDIO_PVE, ATLAS and FTE have their own folders in FolderOf, such as
		/// "Data/" and "Audio/Pve/"; every other key here becomes "Textures/UI/&lt;key&gt;/", so
		/// ICON_UNIT gives "Textures/UI/icon_unit/".
		/// </summary>
		public const string DATA = "data";
		public const string DECORATION = "decoration";
		public const string EFFECT = "effect";
		public const string FTE = "fte";
		public const string GEAR = "gear";
		public const string ICON = "icon";
		public const string ICON_BUILDING = "icon_building";
		public const string ICON_ELSE = "icon_else";
		public const string ICON_ITEM = "icon_item";
		public const string ICON_UNIT = "icon_unit";
		public const string LOAD = "load";
		public const string LOADING = "loading";
		public const string MAP17D3A_NEWRESOURCES = "map17d3a_newresources";
		public const string MAP17D3A_TILE = "map17d3a_tile";
		public const string MAP17D3A_UI = "map17d3a_ui";
		public const string MONSTER_BG = "monster_bg";
		public const string MONSTER_BOSS = "monster_boss";
		public const string PAYMENT_OFFER = "payment_offer";
		public const string PVEBOSS = "pveboss";
		public const string PVESEARCH = "pvesearch";
		public const string REPORT = "report";
		public const string WORLDBOSS = "worldboss";
	}
}
