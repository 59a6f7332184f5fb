using UnityEngine;

public class GameConstants
{
	public const string AD_LOCATION_MAIN_MENU 					= "MainMenu";
	public const string MAIN_MENU_MORE_APPS_PREFAB_PATH			= "Prefabs/MoreApps/MoreAppsButtonMainMenu";

	public const string ALL_PACKS                               = "UNLOCK_ALL";

	/// <summary>
	/// Name of the popup key that goes to the age gate.
	/// </summary>
	public const string AGE_GATE_POPUP_KEY                      = "GO_TO_AGE_GATE";

	/// <summary>
	/// Default colour ramp name. No data should be attached to this colour ramp.
	/// </summary>
	public const string DEFAULT_COLOUR_RAMP_NAME                = "None";

	/// <summary>
	/// Default fabric texture name. This fabric texture should really just be the colour
	/// ramp texture turned to greyscale.
	/// </summary>
	public const string DEFAULT_FABRIC_TEXTURE_NAME             = "None";

	/// <summary>
	/// Total number of colour ramps in our colour ramp scriptable object.
	/// </summary>
	public const int NUM_COLOUR_RAMPS                           = 63;

	/// <summary>
	/// Path to all colour ramp textures in the Resources folder.
	/// </summary>
	public const string COLOUR_RAMP_TEXTURES_PATH               = "Textures/Placeholder/ColourRamps/";

	/// <summary>
	/// Path to all pattern textures in the Resources folder.
	/// </summary>
	public const string PATTERN_TEXTURES_PATH                   = "Textures/Placeholder/Patterns/";

	/// <summary>
	/// {0} is filled by string.Format; SCROLL_DATA_NAME_FORMAT with "Top" gives "TopScrollData".
	/// </summary>
	public const string SCROLL_DATA_PATH_FORMAT                 = "Prefabs/Placeholder/CreationStudio/BlueprintScrollDatas/{0}";
	public const string SCROLL_DATA_NAME_FORMAT                 = "{0}ScrollData";

	/// <summary>
	/// {0} and {1} are two path segments filled by string.Format.
	/// </summary>
	public const string BLUEPRINT_PREFABS_PATH_FORMAT           = "Prefabs/Placeholder/CreationStudio/BlueprintPrefabs/{0}/{1}";
	public const string DECORATION_PREFAB_PATH_FORMAT           = "Prefabs/Placeholder/Clothing/Stickers/{0}";

	public static readonly Vector2 PATTERN_TEXTURE_SIZE         = new Vector2(128, 128);

	/// <summary>
	/// Material keys for the clothing material shader.
	/// </summary>
	public const string MAIN_TEXTURE_SHADER_KEY                 = "_MainTex";
	public const string MAIN_COLOUR_RAMP_TEXTURE_SHADER_KEY     = "_ColourTex";
	public const string PATTERN_TEXTURE_SHADER_KEY              = "_PatternTex";
	public const string PATTERN_COLOUR_RAMP_TEXTURE_SHADER_KEY  = "_PatternColourTex";
	
	/// <summary>
	/// Keys for the clothing mask stuff
	/// </summary>
	public const string MASK_SHADER_TEXTURE_KEY = "_MaskTex";				// name of shader property for the mask texture
	public const string MASK_SHADER_MASK_POSITION_KEY = "_MaskCenter";		// name of shader property for the mask position
	public const string MASK_SHADER_MASK_SIZE_KEY = "_MaskSize";			// name of shader property for the mask size
	public const string MASK_REPLACEMENT_TAG = "RenderType";				// the tag to use when replacing the shader on a mask piece
	
	/// <summary>
	/// Clothing shader key.
	/// </summary>
	public const string CLOTHING_SHADER_NAME                    = "AlriLix/UnlitBlendColorRamp";
	/// <summary>
	/// Alternative to CLOTHING_SHADER_NAME, looked up by the same kind of shader name string.
	/// </summary>
	public const string LOW_END_CLOTHING_SHADER_NAME			= "AlriLix/LowEndUnlitBlendColorRamp";
	/// <summary>
	/// Shader keywords enabled or disabled on the clothing material, not material properties.
	/// </summary>
	public const string SIMPLE_PATTERN_ON_SHADER_KEYWORD        = "SIMPLE_PATTERN_ON";
	public const string SIMPLE_GREYSCALE_ON_SHADER_KEYWORD      = "SIMPLE_GREYSCALE_ON";

    /// <summary>
    /// NameToLayer returns -1 when the layer is not defined in the project, so both layers must
    /// exist for the masks below to be valid.
    /// </summary>
    public static readonly int CLOTHING_LAYER                   = LayerMask.NameToLayer("ClothingLayer");
    public static readonly int STICKER_COLLISION_LAYER          = LayerMask.NameToLayer("StickerCollision");
	/// <summary>
	/// Bit mask holding only the sticker collision layer, used as the mask camera's culling mask.
	/// </summary>
	public static readonly int STICKER_COLLISION_CULL_MASK		= 1 << STICKER_COLLISION_LAYER;
	/// <summary>
	/// Bit mask holding both the clothing layer and the sticker collision layer.
	/// </summary>
	public static readonly int STICKER_CLOTHING_CULL_MASK		= (1 << CLOTHING_LAYER) | STICKER_COLLISION_CULL_MASK;
    public const float STICKER_DEPTH_OFFSET                     = -0.01f;

	public static readonly Vector2 CLOTHING_MASK_RENDER_TEXTURE_SIZE = new Vector2(512, 512);
}
