using System.Collections.Generic;
using NorleRia.Benchmarking;
using NorleRia.Dressup.Body;
using NorleRia.Dressup.Clothing;
using UnityEngine;

namespace NorleRia.Dressup
{
    public class CharacterDressUp : Singleton<CharacterDressUp>
    {
        public struct sMaterialInfo
        {
            public eClothingCategory ClothingType;

            public string MaterialID;

            public int CharacterID;
            
            //This should differentiate sprites on the same clothing Like decorations and main materials
            public bool IsMasked;

            public sMaterialInfo(eClothingCategory type, string materialID, int charID, bool isMasked = false)
            {
                ClothingType = type;
                MaterialID = materialID;
                CharacterID = charID;
                IsMasked = isMasked;
            }

            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is sMaterialInfo))
                {
                    return base.Equals(obj);
                }

                return (ClothingType == ((sMaterialInfo)obj).ClothingType && string.Equals(MaterialID, ((sMaterialInfo)obj).MaterialID) && CharacterID == ((sMaterialInfo)obj).CharacterID) && IsMasked == ((sMaterialInfo)obj).IsMasked;
            }
        }
        
        public class sClothingAssetsInfo
        {
            public ClothingData ClothingData;
            public Texture ClothingFabricTex;
            public List<AtlasSpriteAtlasData> ClothingAtlasData;
            public int ClothingAtlasesLoaded;

            public sClothingAssetsInfo(ClothingData data)
            {
                ClothingData = data;
                ClothingFabricTex = null;
                ClothingAtlasData = new List<AtlasSpriteAtlasData>();
                ClothingAtlasesLoaded = 0;
            }
        }
        
        public class sClothingLoadingInfo
        {
            public int ClothingLoadingCount;
            public System.Action OnClothingLoadingComplete;
            
            public sClothingLoadingInfo()
            {            }
        }
        
        private const string EMPTY_TEX_PATH = "Textures/None";
        private const string SKIN_SUFFIX = "_S";
        private const string HAS_PATTERN_SHADER_KEYWORD = "HAS_PATTERN";
        private const string NONE_PATTERN_NAME = "_None";
        private const string HAT_HAIR_KEY = "HSH";
        private const string STOCKINGS = "STOCKINGS";
        // List of Deco anchors that should ignore the distance to the frontmost clothing
        // Required because arms and collars are so small
        private static readonly List<string> DECORATION_DEPTH_ANCHOR_IGNORE_LIST = new List<string>()
        {
            "ArmLower",
            "CollarOL"
        };

        private static readonly List<string> DECORATION_IGNORE_FRONTMOST_ANCHOR = new List<string>()
        {
            "LegLowerLeft_P08",
            "LegLowerRight_P09"
        };

        // Shader for the base character and clothing
        private Shader m_NormalShader;

        // Shader for the low end devices
        private Shader m_LowEndShader;

        private StickerMaskPool m_StickerMaskPool;

        private Texture m_DefaultEmptyTexture;

        private Dictionary<CharacterPartCache, System.Action> m_Callbacks = new Dictionary<CharacterPartCache, System.Action>();

        private Dictionary<sMaterialInfo, Material> m_MaterialsDictionary = new Dictionary<sMaterialInfo, Material>();

        private Dictionary<CharacterPartCache, Dictionary<eClothingCategory, sClothingAssetsInfo>> m_CharacterAssets =
            new Dictionary<CharacterPartCache, Dictionary<eClothingCategory, sClothingAssetsInfo>>();

        private Dictionary<CharacterPartCache, List<LandanoAnimationCurveSprite>> m_HiddenSprites =
            new Dictionary<CharacterPartCache, List<LandanoAnimationCurveSprite>>();

        private Dictionary<CharacterPartCache, sClothingLoadingInfo> m_ClothingLoadingInfos =
            new Dictionary<CharacterPartCache, sClothingLoadingInfo>();

        private Dictionary<CharacterPartCache, List<ClothingData>> m_PendingClothingToPutOn =
            new Dictionary<CharacterPartCache, List<ClothingData>>();

        private System.Action<CharacterPartCache> m_OnClothingAdded;
        private System.Action<CharacterPartCache> m_OnClothingRemoved;

        public StickerMaskPool StickerMaskPool
        {
            set { m_StickerMaskPool = value; }
            get { return m_StickerMaskPool; }
        }

        public event System.Action<CharacterPartCache> OnClothingAdded
        {
            add
            {
                m_OnClothingAdded -= value;
                m_OnClothingAdded += value;
            }
            remove { m_OnClothingAdded -= value; }
        }

        public event System.Action<CharacterPartCache> OnClothingRemoved
        {
            add
            {
                m_OnClothingRemoved -= value;
                m_OnClothingRemoved += value;
            }
            remove { m_OnClothingRemoved -= value; }
        }

        /// <summary> Triggered when a character is destroyed.  We automatically clean up material cache based on the id of the character </summary>
        public void OnCharacterDestroyed(CharacterPartCache characterCache)
        {
            if (m_CharacterAssets.ContainsKey(characterCache))
                m_CharacterAssets.Remove(characterCache);

            if (m_ClothingLoadingInfos.ContainsKey(characterCache))
                m_ClothingLoadingInfos.Remove(characterCache);

            if (m_PendingClothingToPutOn.ContainsKey(characterCache))
                m_PendingClothingToPutOn.Remove(characterCache);

            if (m_HiddenSprites.ContainsKey(characterCache))
                m_HiddenSprites.Remove(characterCache);

            if (m_Callbacks.ContainsKey(characterCache))
                m_Callbacks.Remove(characterCache);
            
            CleanUpMaterials(characterCache.GetInstanceID());
        }

        /// <summary> On character we track the skin pieces that are hidden. This function resets the skin pieces that were hidden </summary>
        public void ResetHiddenSprites(CharacterPartCache characterCache)
        {
            if (m_HiddenSprites.ContainsKey(characterCache))
            {
                m_HiddenSprites[characterCache].ForEach((LandanoAnimationCurveSprite sprite) =>
                {
                    ToggleSkinSprite(sprite, true);
                });
                m_HiddenSprites[characterCache].Clear();
            }
        }

        /// <summary> Gets the bounds of all showing clothing pieces attached to this one clothing type </summary>
        public Bounds? GetBoundsOfType(CharacterPartCache characterCache, eClothingCategory clothingType)
        {
            Bounds? bounds = null;

            if (characterCache.ClothingCache.ContainsKey(clothingType))
            {
                AtlasSprite greyScaleSprite = null;
                AtlasSprite normalSprite = null;

                for (int i = 0; i < characterCache.ClothingCache[clothingType].Anchors.Count; i++)
                {
                    greyScaleSprite = characterCache.ClothingCache[clothingType].Anchors[i].m_GreyscaleSprite;
                    normalSprite = characterCache.ClothingCache[clothingType].Anchors[i].m_NonGreyscaleSprite;

                    if (greyScaleSprite.AtlasData != null)
                    {
                        if (bounds == null)
                        {
                            bounds = greyScaleSprite.MeshRenderer.bounds;
                        }
                        else
                        {
                            Bounds combined = bounds.Value;
                            combined.Encapsulate(greyScaleSprite.MeshRenderer.bounds);
                            bounds = combined;
                        }
                    }

                    if (normalSprite.AtlasData != null)
                    {
                        if (bounds == null)
                        {
                            bounds = normalSprite.MeshRenderer.bounds;
                        }
                        else
                        {
                            Bounds combined = bounds.Value;
                            combined.Encapsulate(normalSprite.MeshRenderer.bounds);
                            bounds = combined;
                        }
                    }
                }
            }
            

            return bounds;
        }
        
        /// <summary> Puts on a piece of clothing on a character </summary>
        /// <param name="onClothingLoaded"> A callback which is sent when all the </param>
        public void PutOnClothing(CharacterPartCache characterCache, ClothingData data, bool isAsync = false,
            System.Action onClothingLoaded = null)
        {
            eClothingCategory clothingCategory = data.ClothingType;
            if (clothingCategory == eClothingCategory.NONE)
                return;
            
            sClothingAssetsInfo assetInfo = new sClothingAssetsInfo(data);
            if (!m_CharacterAssets.ContainsKey(characterCache))
                m_CharacterAssets.Add(characterCache, new Dictionary<eClothingCategory, sClothingAssetsInfo>());

            if (m_CharacterAssets[characterCache].ContainsKey(clothingCategory))
                m_CharacterAssets[characterCache].Remove(clothingCategory);

            m_CharacterAssets[characterCache].Add(clothingCategory, assetInfo);

            if (m_ClothingLoadingInfos.ContainsKey(characterCache))
            {
                m_ClothingLoadingInfos[characterCache].ClothingLoadingCount++;

                if (onClothingLoaded != null)
                {
                    m_ClothingLoadingInfos[characterCache].OnClothingLoadingComplete -= onClothingLoaded;
                    m_ClothingLoadingInfos[characterCache].OnClothingLoadingComplete += onClothingLoaded;
                }
            }
            else
            {
                sClothingLoadingInfo info = new sClothingLoadingInfo();
                info.ClothingLoadingCount++;
                if (onClothingLoaded != null)
                {
                    info.OnClothingLoadingComplete = onClothingLoaded;
                }
                
                m_ClothingLoadingInfos.Add(characterCache, info);
            }

            if (!m_PendingClothingToPutOn.ContainsKey(characterCache))
                m_PendingClothingToPutOn.Add(characterCache, new List<ClothingData>());

            if (!m_PendingClothingToPutOn[characterCache].Contains(data))
                m_PendingClothingToPutOn[characterCache].Add(data);
            
            //Loads the pattern and atlas and then tells them to start putting them on!
            LoadClothingTextures(characterCache, data, isAsync);
        }
        
        /// <summary>
        /// This function removes all the clothing from a character
        /// Just a wrapper that iterates through all piece categories and calls RemoveClothingPiece and RemoveClothingPiece
        /// </summary>
        public void RemoveAllClothing(CharacterPartCache characterCache)
        {
            for (int i = 0; i < eClothingCategory.ALL.Count; ++i)
            {
                RemoveClothingPiece(characterCache, eClothingCategory.ALL[i]);
            }
            
            //Show default underwear
            PutOnAllUnderwearPieces(characterCache);
        }
        
        /// <summary>
        /// This function removes a single piece of clothing from the character
        /// </summary>
        public void RemoveClothingPiece(CharacterPartCache characterCache, eClothingCategory clothingType)
        {
            // Get the broad category for the current clothing type
            eClothingCategory broadClothingType = eClothingCategory.GetBroadCategory(clothingType);

            bool isSkinCategory = !clothingType.IsAccessory;

            // if we have some of this type of clothing on
            if (characterCache.ClothingCache.ContainsKey(broadClothingType))
            {
                AtlasSprite greyScaleSprite = null;
                AtlasSprite normalSprite = null;
                Texture clothingPatternTex = null;
                List<Texture> releasedTexturesList = new List<Texture>();

                for (int i = 0; i < characterCache.ClothingCache[broadClothingType].Anchors.Count; i++)
                {
                    greyScaleSprite = characterCache.ClothingCache[broadClothingType].Anchors[i].m_GreyscaleSprite;
                    normalSprite = characterCache.ClothingCache[broadClothingType].Anchors[i].m_NonGreyscaleSprite;

                    if (isSkinCategory)
                    {
                        ToggleSkinSprite(characterCache, greyScaleSprite, false);
                    }

                    if (greyScaleSprite.MeshRenderer.sharedMaterial != null)
                    {
                        Material material = greyScaleSprite.MeshRenderer.sharedMaterial;
                        Bounds bounds = greyScaleSprite.MeshRenderer.bounds;
                        bounds.Encapsulate(normalSprite.MeshRenderer.bounds);

                        if (clothingPatternTex == null && material.HasProperty("_PatternTex"))
                        {
                            clothingPatternTex = material.GetTexture("_PatternTex");

                            //Release asset
                            if (!releasedTexturesList.Contains(clothingPatternTex))
                            {
                                SingletonComponent<AssetLoader>.Instance.ReleaseAsset(clothingPatternTex);
                                releasedTexturesList.Add(clothingPatternTex);
                            }
                        }
                    }

                    if (greyScaleSprite.AtlasData != null)
                    {
                        SingletonComponent<AssetLoader>.Instance.ReleaseAsset(greyScaleSprite.AtlasData);
                    }

                    if (normalSprite.AtlasData != null)
                    {
                        SingletonComponent<AssetLoader>.Instance.ReleaseAsset(normalSprite.AtlasData);
                    }

                    //Finally, remove the references to the now destroyed asset
                    greyScaleSprite.MeshRenderer.sharedMaterial = null;
                    greyScaleSprite.MeshRenderer.materials = new Material[] { };
                    greyScaleSprite.Unload(false);

                    normalSprite.MeshRenderer.sharedMaterial = null;
                    normalSprite.MeshRenderer.materials = new Material[] { };
                    normalSprite.Unload(false);
                }

                // Remove clothing
                bool hasClothing = characterCache.RemoveClothing(clothingType);

                // Remove decos so there are no invisible attached sprites
                characterCache.RemoveDecorations(broadClothingType, m_StickerMaskPool);

                // Toggle Hair and Hats
                if (hasClothing)
                {
                    ToggleHatHair(characterCache, clothingType, false);
                }

                // Toggle Default Clothing with removed piece
                PutOnUnderwearPiece(characterCache, broadClothingType);

                // Fire Clothing Removed event
                if (hasClothing && m_OnClothingRemoved != null)
                {
                    m_OnClothingRemoved(characterCache);
                }
            }
        }
        
        /// <summary>
        /// Hides the default clothing of the character
        /// </summary>
        public void RemoveAllUnderwearPieces(CharacterPartCache characterCache)
        {
            UnderwearDataDictionary underwear = characterCache.UnderwearCache;
            foreach (eClothingCategory category in underwear.Keys)
            {
                CharacterGeneration.ToggleParts(underwear[category], false);
            }
        }
        
        /// <summary>
        /// Refreshes the character clothing by removing all clothing then putting on the outfit the character was wearing
        /// </summary>
        public void RefreshCharacterClothing(CharacterPartCache characterCache, bool isAsync, System.Action onClothingSet)
        {
            Dictionary<eClothingCategory, ClothingData> completeOutfit =
                new Dictionary<eClothingCategory, ClothingData>(characterCache.CharacterClothing);

            RemoveAllClothing(characterCache);

            if (completeOutfit.Count > 0)
            {
                m_Callbacks[characterCache] = onClothingSet;

                if (m_PendingClothingToPutOn.ContainsKey(characterCache))
                    m_PendingClothingToPutOn[characterCache].Clear();
                else
                    m_PendingClothingToPutOn.Add(characterCache, new List<ClothingData>());

                m_PendingClothingToPutOn[characterCache].AddRange(completeOutfit.Values);

                System.Action onClothingLoaded = () => OnClothingSet(characterCache);

                foreach (ClothingData characterClothing in completeOutfit.Values)
                {
                    PutOnClothing(characterCache, characterClothing, isAsync, onClothingLoaded);
                }

            }
            else
            {
                if (onClothingSet != null) onClothingSet();
            }
        }

        /// <summary> Initializes 'Dressup' utilities </summary>
        protected override void Initialize()
        {
            base.Initialize();

            //Setup reference to 'special' none asset
            m_DefaultEmptyTexture = Resources.Load<Texture>(EMPTY_TEX_PATH);

            m_NormalShader = Shader.Find("AlriLix/UnlitBlendColorRamp");
            m_LowEndShader = Shader.Find("AlriLix/LowEndUnlitBlendColorRamp");
        }

        /// <summary> Removes the cache of the Materials of all pieces that belong to a character </summary>
        private void CleanUpMaterials(int characterId)
        {
            sMaterialInfo[] keys = new sMaterialInfo[m_MaterialsDictionary.Count];
            m_MaterialsDictionary.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i].CharacterID == characterId)
                {
                    UnityEngine.Object.Destroy(m_MaterialsDictionary[keys[i]]);
                    m_MaterialsDictionary.Remove(keys[i]);
                }
            }
        }
        
        /// <summary>
        /// Called once per character whenever all the clothing is put on
        /// </summary>
        private void OnClothingSet(CharacterPartCache cache)
        {
            if (!m_PendingClothingToPutOn.ContainsKey(cache) || m_PendingClothingToPutOn[cache].Count == 0)
            {
                System.Action callback;
                if (m_Callbacks.TryGetValue(cache, out callback))
                {
                    m_Callbacks.Remove(cache);
                    if (callback != null) callback();
                }
            }
        }

        /// <summary> Asnchronously loads all the required textures to replace a piece of clothing </summary>
        private void LoadClothingTextures(CharacterPartCache cache, ClothingData data, bool isAsync)
        {
            if (!m_CharacterAssets.ContainsKey(cache))
                return;

            eClothingCategory clothingCategory = data.ClothingType;
            sClothingAssetsInfo assetInfo = m_CharacterAssets[cache][clothingCategory];

            if (data.Fabric.ID != "None")
            {
                AssetLoader.OnAssetLoaded onFabricLoaded =
                    (request, onLoadedParams) =>
                    {
                        assetInfo.ClothingFabricTex = request.RequestedObject as Texture;

                        OnTexturesLoaded(cache, data, assetInfo);
                    };

                SingletonComponent<AssetLoader>.Instance.GetFabric(data.Fabric.ID, isAsync, onFabricLoaded);
            }
            else
            {
                if (m_DefaultEmptyTexture != null)
                {
                    assetInfo.ClothingFabricTex = m_DefaultEmptyTexture;

                    OnTexturesLoaded(cache, data, assetInfo);
                }
            }

            //Callback when the atlas is loaded
            AssetLoader.OnAssetLoaded onAtlasLoaded =
                (request, onLoadedParams) =>
                {
                    assetInfo.ClothingAtlasesLoaded += 1;

                    AtlasSpriteAtlasData asset = request.RequestedObject as AtlasSpriteAtlasData;

                    if (asset != null && !assetInfo.ClothingAtlasData.Contains(asset))
                        assetInfo.ClothingAtlasData.Add(asset);

                    OnTexturesLoaded(cache, data, assetInfo);
                };

            //Adds the clothing data piece to the character piece
            cache.AddClothing(data.ClothingType, data);

            //Retrieve all the Atlases required to put on this outift!
            for (int i = 0; i < data.BlueprintPieces.Count; i++)
            {
                //NOTE: This could fail if no atlas is on the current character
                SingletonComponent<AssetLoader>.Instance.GetClothing(data.BlueprintPieces[i].AtlasName, isAsync,
                    onAtlasLoaded);
            }
        }

        /// <summary> Once the fabric and all atlases are loaded, removes conflicting pieces and puts on the clothing </summary>
        private void OnTexturesLoaded(CharacterPartCache characterCache, ClothingData data, sClothingAssetsInfo assetInfo)
        {
            if (!m_CharacterAssets.ContainsKey(characterCache))
                return;

            eClothingCategory clothingCategory = data.ClothingType;

            if (assetInfo.ClothingFabricTex == null || assetInfo.ClothingAtlasesLoaded < data.BlueprintPieces.Count)
                return;

            //Since some clothing pieces can change multiple clothing types and the all app clothing is in this category
            //We need to check for broad categories then simple categories
            if (clothingCategory.IsTop)
            {
                for (int i = 0; i < eClothingCategory.ALL_TOPS.Count; i++)
                {
                    RemoveClothingPiece(characterCache, eClothingCategory.ALL_TOPS[i]);
                }
            }
            else if (clothingCategory.IsBottom)
            {
                for (int i = 0; i < eClothingCategory.ALL_BOTTOMS.Count; i++)
                {
                    RemoveClothingPiece(characterCache, eClothingCategory.ALL_BOTTOMS[i]);
                }
            }
            else if (clothingCategory.IsFeet)
            {
                for (int i = 0; i < eClothingCategory.ALL_FEET.Count; i++)
                {
                    RemoveClothingPiece(characterCache, eClothingCategory.ALL_FEET[i]);
                }
            }
            else if (clothingCategory.IsHeadAccessory)
            {
                for (int i = 0; i < eClothingCategory.ALL_HEAD_ACCESSORIES.Count; i++)
                {
                    RemoveClothingPiece(characterCache, eClothingCategory.ALL_HEAD_ACCESSORIES[i]);
                }
            }
            else
            {
                RemoveClothingPiece(characterCache, clothingCategory);
            }

            if (clothingCategory == eClothingCategory.DRESS)
            {
                for (int i = 0; i < eClothingCategory.ALL_TOPS.Count; i++)
                {
                    RemoveClothingPiece(characterCache, eClothingCategory.ALL_TOPS[i]);
                }
                for (int i = 0; i < eClothingCategory.ALL_BOTTOMS.Count; i++)
                {
                    RemoveClothingPiece(characterCache, eClothingCategory.ALL_BOTTOMS[i]);
                }
            }
            else if (clothingCategory.IsTop || clothingCategory.IsBottom)
            {
                if (characterCache.CharacterClothing.ContainsKey(eClothingCategory.DRESS))
                {
                    RemoveClothingPiece(characterCache, eClothingCategory.DRESS);
                }
            }

            PutOnClothingPieces(characterCache, data, assetInfo);
        }

        /// <summary> Takes the pattern information and sets the required pieces to put on the correct outfit </summary>
        private void PutOnClothingPieces(CharacterPartCache characterCache, ClothingData clothingData, sClothingAssetsInfo assetInfo)
        {
            if (!m_CharacterAssets.ContainsKey(characterCache))
                return;

            eClothingCategory clothingCategory = clothingData.ClothingType;

            Transform frontMostClothingSprite = null;

            bool hasDefaultTextureBeenReleased = true;

            //Iterates over all the pattern Data to figure what where to put on each piece.  This includes
            for (int i = 0; i < clothingData.BlueprintPieces.Count; i++)
            {
                AtlasSpriteData blueprint = clothingData.BlueprintPieces[i];

                string[] splitName = CharacterUtilities.SubdivideName(blueprint.ID);

                eClothingCategory category = CharacterUtilities.PUPPET_CLOTHING_TYPE_TO_ENUM[splitName[0]];

                bool isGreyscale = false;
                if (string.Compare(splitName[splitName.Length - 1], 'G'.ToString()) == 0)
                {
                    isGreyscale = true;
                }

                int sortingPosition = CharacterUtilities.PartNumFromPartName(splitName[2]);

                AtlasSprite sprite = characterCache.GetClothingAnchorSprite(category, sortingPosition, isGreyscale);

                //Unwrap Atlas
                AtlasSpriteAtlasData data = null;

                for (int j = 0; j < assetInfo.ClothingAtlasData.Count; j++)
                {
                    if (string.Compare(blueprint.AtlasName, assetInfo.ClothingAtlasData[j].AtlasName) == 0)
                    {
                        data = assetInfo.ClothingAtlasData[j];
                        break;
                    }
                }

                //Apply clothing if collection and sprite are not null
                if (sprite != null && data != null)
                {
                    //Get transform closest to header
                    if (frontMostClothingSprite == null || sprite.transform.position.z < frontMostClothingSprite.position.z)
                    {
                        // Certain clothes are too small, and their children may be closed, meaning 
                        // the deco should not take them into account. This list contains elements
                        // for checking if the deco should ignore their distance
                        if (!DECORATION_DEPTH_ANCHOR_IGNORE_LIST.Exists(x => sprite.name.Contains(x)))
                        {
                            frontMostClothingSprite = sprite.transform;
                        }
                    }

                    hasDefaultTextureBeenReleased = false;

                    sprite.SwitchCollectionAndSprite(data, blueprint.ID);

                    if (!clothingData.ClothingType.IsAccessory && !clothingData.IsTransparent)
                    {
                        ToggleSkinSprite(characterCache, sprite, true);
                    }
                    

                    Texture mainTex = sprite.MeshRenderer.sharedMaterial.mainTexture;

                    sMaterialInfo materialInfo = new sMaterialInfo(category, sprite.MeshRenderer.sharedMaterial.name,
                        characterCache.GetInstanceID());

                    if (!m_MaterialsDictionary.ContainsKey(materialInfo))
                        m_MaterialsDictionary.Add(materialInfo,
                            new Material(sprite.MeshRenderer.sharedMaterial));

                    Material material = m_MaterialsDictionary[materialInfo];
                    if (Benchmark.IsLowEndRenderer)
                    {
                        material.shader = m_LowEndShader;

                        if (assetInfo.ClothingFabricTex.name == NONE_PATTERN_NAME)
                        {
                            material.DisableKeyword(HAS_PATTERN_SHADER_KEYWORD);
                        }
                        else
                        {
                            material.EnableKeyword(HAS_PATTERN_SHADER_KEYWORD);
                        }
                    }
                    else
                    {
                        material.shader = m_NormalShader;
                    }

                    Texture colourRamp = SingletonComponent<AssetLoader>.Instance.GetColourRamp();

                    if (clothingData.ColorRamp.RampName == "None")
                    {
                        colourRamp = m_DefaultEmptyTexture;
                    }

                    Texture patternColourRamp = SingletonComponent<AssetLoader>.Instance.GetColourRamp();

                    if (clothingData.Fabric.ColorRamp.RampName == "None")
                    {
                        patternColourRamp = m_DefaultEmptyTexture;
                    }

                    //Initialize Character Clothing Masks before applying any masking materials
                    characterCache.InitializePatternGroup(category, material);

                    Color spriteTint = sprite.color;
                    material.SetTexture("_MainTex", mainTex);
                    material.SetTexture("_PatternTex", assetInfo.ClothingFabricTex);
                    material.SetTexture("_ColourTex", colourRamp);
                    material.SetTexture("_PatternColourTex", patternColourRamp);

                    Vector2 spriteScale = new Vector2
                    (
                        sprite.transform.lossyScale.x / clothingData.Fabric.SpriteLossyScale.x,
                        sprite.transform.lossyScale.y / clothingData.Fabric.SpriteLossyScale.y
                    );

                    float uScale = 1.0f / (clothingData.Fabric.Scale.x * spriteScale.x) /
                                   GameConstants.PATTERN_TEXTURE_SIZE.x;
                    float vScale = 1.0f / (clothingData.Fabric.Scale.y * spriteScale.y) /
                                   GameConstants.PATTERN_TEXTURE_SIZE.y;

                    material.SetTextureScale("_PatternTex", new Vector2(uScale, vScale));

                    float radianAngle = -clothingData.Fabric.EulerAngles.z * Mathf.Deg2Rad;

                    Vector2 rotationVector = new Vector2(Mathf.Sin(radianAngle), Mathf.Cos(radianAngle));

                    material.SetTextureOffset("_PatternTex", rotationVector);

                    int rampIndex = isGreyscale ? clothingData.ColorRamp.RampIndex : 62; // color ramp can be -1 (null ramp) so we test with 62 for max color
                    spriteTint.g = (rampIndex + 0.5f) / GameConstants.NUM_COLOUR_RAMPS;

                    int fabricRampIndex = isGreyscale ? clothingData.Fabric.ColorRamp.RampIndex : 62;
                    spriteTint.b = (fabricRampIndex + 0.5f) / GameConstants.NUM_COLOUR_RAMPS;

                    sprite.color = spriteTint;
                    sprite.MeshRenderer.sharedMaterial = material;
                }
            }

            //We clean up the memory at the end because of the use of the set material for removing pattern materials is needed.
            //Might be some better way to track this but this works
            if (hasDefaultTextureBeenReleased)
            {
                SingletonComponent<AssetLoader>.Instance.ReleaseAsset(assetInfo.ClothingFabricTex);
            }

            ToggleHatHair(characterCache, clothingCategory, true);

            eClothingCategory underwearCategory = eClothingCategory.GetBroadCategory(clothingCategory);
            string subtype = clothingData.GetMainSubtype();

            // Hide default underwear so piece of the default outfit does not shine through semi-transparent fabric
            RemoveUnderwearPiece(characterCache, underwearCategory, subtype);

            //Finally, this ensures that the pieces to remove are removed if switching between types
            characterCache.AddClothing(clothingCategory, clothingData);

            m_PendingClothingToPutOn[characterCache].Remove(clothingData);

            ApplyDecorations(characterCache, clothingData, frontMostClothingSprite);

            if (m_OnClothingAdded != null)
            {
                m_OnClothingAdded(characterCache);
            }

            if (m_ClothingLoadingInfos.ContainsKey(characterCache))
            {
                sClothingLoadingInfo info = m_ClothingLoadingInfos[characterCache];
                info.ClothingLoadingCount--;

                if (info.ClothingLoadingCount <= 0)
                {
                    if (info.OnClothingLoadingComplete != null)
                    {
                        info.OnClothingLoadingComplete();
                    }

                    m_ClothingLoadingInfos.Remove(characterCache);
                }
            }
        }

        /// <summary> Toggles skin visiblity depending on the clothing piece that covers the skin </summary>
        private void ToggleSkinSprite(CharacterPartCache characterCache, AtlasSprite sprite, bool shouldBeHidden)
        {
            Transform skinTransform = FindFirstParentSkinTransform(sprite.transform);

            if (skinTransform != null)
            {
                LandanoAnimationCurveSprite skinCurveSprite =
                    skinTransform.gameObject.GetComponent<LandanoAnimationCurveSprite>();

                if (skinCurveSprite != null && characterCache.ShouldHideSkin)
                {
                    if (!m_HiddenSprites.ContainsKey(characterCache))
                    {
                        m_HiddenSprites[characterCache] = new List<LandanoAnimationCurveSprite>();
                    }

                    if (shouldBeHidden && IsSkinSpriteHidden(skinCurveSprite, sprite))
                    {
                        ToggleSkinSprite(skinCurveSprite, false);
                        m_HiddenSprites[characterCache].Add(skinCurveSprite);

                    }
                    else if (!shouldBeHidden && m_HiddenSprites[characterCache].Contains(skinCurveSprite))
                    {
                        ToggleSkinSprite(skinCurveSprite, true);
                        m_HiddenSprites[characterCache].Remove(skinCurveSprite);
                    }
                }
            }
        }
        
        /// <summary> Show Default Underwear </summary>
        private void PutOnAllUnderwearPieces(CharacterPartCache characterCache)
        {
            CharacterGeneration.ToggleParts(characterCache.UnderwearCache[eClothingCategory.DRESS], true);
        }
        
        /// <summary> Show Default Underwear </summary>
        private void PutOnUnderwearPiece(CharacterPartCache characterCache, eClothingCategory clothingType)
        {
            if (clothingType == eClothingCategory.BOTTOM)
            {
                // Check if wearing stockings. Stockings count as socks and bottom simultaneously, so we keep the bottom underwear decos
                ClothingData socksData;
                if (characterCache.CharacterClothing.TryGetValue(eClothingCategory.SOCKS, out socksData) && socksData.GetSubtypes().Contains(STOCKINGS))
                {
                    return;
                }
            }
            else if (clothingType == eClothingCategory.SOCKS)
            {
                // Check full bottom. Stockings count as socks and bottom simultaneously, so if the user is wearing one of these we 
                // dont remove the underwear decos
                ClothingData playerBottomClothing = null;

                if (characterCache.IsWearingClothing(x => x.IsBottom, ref playerBottomClothing))
                {
                    return;
                }

                clothingType = eClothingCategory.BOTTOM;
            }

            UnderwearDataDictionary underwear = characterCache.UnderwearCache;

            if (!underwear.ContainsKey(clothingType))
            {
                return;
            }

            CharacterGeneration.ToggleParts(underwear[clothingType], true);
        }

        /// <summary> Hide Default Underwear </summary>
        private void RemoveUnderwearPiece(CharacterPartCache characterCache, eClothingCategory clothingType, string subType)
        {
            if (clothingType == eClothingCategory.SOCKS && string.Equals(subType, STOCKINGS))
            {
                clothingType = eClothingCategory.BOTTOM;
            }

            UnderwearDataDictionary underwear = characterCache.UnderwearCache;

            if (!underwear.ContainsKey(clothingType))
            {
                return;
            }

            CharacterGeneration.ToggleParts(underwear[clothingType], false);
        }

        /// <summary> Returns true if susbstitute hair exists for variation of given outfit. E.g. hat hair does exist for ponytail, exists for CL, doesn't for JL.
        /// Returns false if variation is not found. </summary>
        private bool HasHatHairForVariation(CharacterPartCache characterCache, string variation)
        {
            return characterCache.BodyFeatureCache.ContainsKey(HAT_HAIR_KEY) && characterCache.BodyFeatureCache[HAT_HAIR_KEY].Variations.ContainsKey(variation) 
                && characterCache.BodyFeatureCache[HAT_HAIR_KEY].Variations[variation].VariationPieces.Count > 0;
        }

        /// <summary> Hides Base Hat and Hair and then puts on HatHair </summary>
        private void ToggleHatHair(CharacterPartCache characterCache, eClothingCategory category, bool isEquippingClothing)
        {
            if (category == eClothingCategory.HAT && !string.IsNullOrEmpty(characterCache.HairVariation))
            {
                ToggleHatHair(characterCache.HairVariation, characterCache, isEquippingClothing);
            }
        }
        
        private void ToggleHatHair(string currentVariation, CharacterPartCache characterCache, bool isWearingHat)
        {
            CharacterGeneration.ToggleParts(characterCache.BodyFeatureCache["HS"].Variations[currentVariation], !isWearingHat);

            if (HasHatHairForVariation(characterCache, currentVariation))
                CharacterGeneration.ToggleParts(characterCache.BodyFeatureCache[HAT_HAIR_KEY].Variations[currentVariation], isWearingHat);
        }

        /// <summary> Applies the decorations onto the main decoration sheet </summary>
        private void ApplyDecorations(CharacterPartCache characterCache, ClothingData clothingData, Transform frontMostClothingSprite)
        {
            if (m_StickerMaskPool == null)
            {
                Debug.LogError("Missing StickerMaskPool, cannot apply decorations to clothing.");
                return;
            }

            Vector3 adjustedPiecePosition = Vector3.zero;
            for (int d = 0; d < clothingData.Decoration.Count; d++)
            {
                DecorationAndStickerData data = clothingData.Decoration[d];

                AtlasSprite sprite = characterCache.GetAvailableDecoSprite();
                AtlasSpriteAtlasData decoAtlasData = SingletonComponent<AssetLoader>.Instance.GetStickersAtlas();

                if (decoAtlasData != null)
                {
                    sprite.SwitchCollectionAndSprite(decoAtlasData, data.ID);

                    string[] splitName = CharacterUtilities.SubdivideName(data.AnchorName);

                    if (!CharacterUtilities.PUPPET_CLOTHING_TYPE_TO_ENUM.ContainsKey(splitName[0]))
                    {
                        Debug.LogWarning("Deco does not have appropriate anchor name: " + data.AnchorName);
                        continue;
                    }

                    eClothingCategory category = CharacterUtilities.PUPPET_CLOTHING_TYPE_TO_ENUM[splitName[0]];

                    int sortingPosition = CharacterUtilities.PartNumFromPartName(splitName[2]);

                    bool isGreyscale = string.Compare(splitName[splitName.Length - 1], 'G'.ToString()) == 0;

                    Transform clothingAnchorSprite = characterCache.GetClothingAnchorSprite(category, sortingPosition, isGreyscale).transform;

                    sprite.transform.parent = clothingAnchorSprite;

                    // Certain clothes are too small, and their children may be closed, meaning 
                    // the deco should not take them into account. This list contains elements
                    // for checking if the deco should ignore their distance
                    if (frontMostClothingSprite == null || DECORATION_IGNORE_FRONTMOST_ANCHOR.Exists(x => clothingAnchorSprite.name.Contains(x)))
                    {
                        adjustedPiecePosition.z = 0;
                    }
                    else
                    {
                        adjustedPiecePosition.z = Mathf.Min(0, frontMostClothingSprite.position.z - clothingAnchorSprite.position.z);
                    }

                    sprite.transform.localPosition = data.Position + adjustedPiecePosition;
                    sprite.transform.localEulerAngles = data.EulerAngles;
                    sprite.transform.localScale = data.Scale;

                    //Since JL and CL are using different texture packs sometimes the decorations can have the wrong layer
                    for (int j = 0; j < sprite.transform.childCount; j++)
                    {
                        sprite.transform.GetChild(j).gameObject.layer = characterCache.gameObject.layer;
                    }

                    if (sprite == null)
                    {
                        Debug.LogError("Deco sprite is null");
                    }

                    if (isGreyscale)
                    {
                        AtlasSprite[] parts = characterCache.GetGroupedParts(category, clothingAnchorSprite);
                        RenderTexture maskTexture = m_StickerMaskPool.AddStickerTarget(parts, sprite.transform);

                        sprite.MeshRenderer.material.shader = m_StickerMaskPool.StickerShader;
                        sprite.MeshRenderer.material.SetTexture("_MaskTex", maskTexture);
                    }
                    else
                    {
                        sprite.MeshRenderer.material.shader = m_StickerMaskPool.UnlitShader;
                    }

                    StickerMaskPool.SetMaskUVs(sprite);

                    characterCache.AddDecoration(category, sprite);
                }
            }

            OnClothingSet(characterCache);
        }

        private static Transform FindFirstParentSkinTransform(Transform currentTransform)
        {
            if (currentTransform == null)
            {
                Debug.LogError("Could not find transform name");
                return null;
            }

            if (currentTransform.name.Contains("_child") && currentTransform.name.Contains(SKIN_SUFFIX))
            {
                return currentTransform;
            }

            return FindFirstParentSkinTransform(currentTransform.parent);
        }

        private static bool IsSkinSpriteHidden(AtlasSprite skinSprite, AtlasSprite clothingSprite)
        {
            // If the clothing sprite is behind the skin sprite, we don't need to hide its skin
            if (clothingSprite.transform.position.z > skinSprite.transform.position.z)
            {
                return false;
            }

            BoxCollider skinBoxCollider = skinSprite.GetComponent<BoxCollider>();

            if (skinBoxCollider == null)
            {
                return false;
            }

            Bounds skinBounds = skinBoxCollider.bounds;
            Bounds clothingBounds = clothingSprite.MeshRenderer.bounds;

            return skinBounds.min.x >= clothingBounds.min.x
                   && skinBounds.max.x <= clothingBounds.max.x
                   && skinBounds.min.y >= clothingBounds.min.y
                   && skinBounds.max.y <= clothingBounds.max.y;
        }

        private static void ToggleSkinSprite(LandanoAnimationCurveSprite sprite, bool show)
        {
            sprite.IsAnimatingRenderer = !show;
            sprite.IsRendererEnabled = show ? 1.0f : 0.0f;
        }
    }
}
