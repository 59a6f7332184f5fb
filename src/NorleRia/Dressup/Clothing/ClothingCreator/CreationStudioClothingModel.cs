/*
 * Builds an editable clothing preview from a set of AtlasSprite pieces that all render with one
 * copied material, and keeps sticker GameObjects in step with the decoration list held by the
 * CreationStudioPersistentData singleton. Awake copies the material and records each piece's
 * sprite and local transform. Initialize, run once from Start, writes a per-piece value into each
 * mesh's uv2 and aims the shared mask camera over the combined bounds. The Refresh methods push
 * the singleton's ClothingData onto the material, vertex colours and sticker set. Sticker
 * controllers notify this observer on touch start, move and end, which raises the sticker, copies
 * its transform into its data, or re-anchors it to the piece found by rendering and counting
 * pixels.
 */
using System.Collections.Generic;
using UnityEngine;
using NorleRia.Dressup.Body;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
    public class CreationStudioClothingModel : Observer
    {
        /// <summary>
        /// Offsets added to the model's or sticker's world z to place the mask and collision
        /// cameras, and the local z that MoveStickerToFront gives a touched sticker, well past the
        /// -0.01 steps ReorderStickerDepth assigns.
        /// </summary>
        protected const float MASK_CAMERA_DEPTH = -100;
        protected const float STICKER_CAMERA_DEPTH = -100;
        protected const float SELECTED_STICKER_DEPTH = -10;

        #region Private and Protected Fields
        [SerializeField] protected string m_BlueprintName;
        [SerializeField] protected AtlasSprite[] m_Sprites;
        [SerializeField] protected AtlasSpritePatternFold m_Pattern;
        /// <summary>
        /// Optional anchor whose position TappedStickerPosition prefers over the first piece and
        /// this transform.
        /// </summary>
        [SerializeField] protected Transform m_TappedStickerAnchor;

        /// <summary>
        /// Copy made in Awake and assigned to every piece, so one SetTexture call reaches all of
        /// them; it stays null when there are no pieces, which makes RefreshColour and
        /// RefreshPattern return early.
        /// </summary>
        protected Material m_SharedMaterial;
        /// <summary>
        /// Same order as m_Sprites: each entry holds that piece's sprite name and local position,
        /// scale and rotation as they were in Awake.
        /// </summary>
        protected AtlasSpriteData[] m_BlueprintPieces;
        /// <summary>
        /// Lets Initialize do its work once, whether Start or another caller reaches it first.
        /// </summary>
        protected bool m_IsInitialized = false;
        #endregion

        #region Properties
        public string BlueprintName { get { return m_BlueprintName; } }
        public AtlasSpriteData[] BlueprintPieces { get { return m_BlueprintPieces; } }
        public AtlasSpritePatternFold Pattern { get { return m_Pattern; } }
        public Vector3 TappedStickerPosition
        {
            get
            {
                if (m_TappedStickerAnchor != null)
                {
                    return m_TappedStickerAnchor.position;
                }
                else if (m_Sprites != null && m_Sprites.Length > 0)
                {
                    return m_Sprites[0].transform.position;
                }
                return transform.position;
            }
        }
        /// <summary>
        /// Returns the first piece's world scale, or Vector3.one when the array is empty.
        /// </summary>
        public Vector3 LossyScale
        {
            get
            {
                if (m_Sprites.Length > 0)
                {
                    return m_Sprites[0].transform.lossyScale;
                }
                return Vector3.one;
            }
        }
        #endregion

        #region Main Methods

        /// <summary>
        /// Copying the renderer's material with new Material means later texture changes do not
        /// touch the original asset that other renderers may use.
        /// </summary>
        protected virtual void Awake()
        {
            if (m_Sprites != null && m_Sprites.Length > 0)
            {
                m_SharedMaterial = new Material(m_Sprites[0].GetComponent<Renderer>().sharedMaterial);
                m_BlueprintPieces = new AtlasSpriteData[m_Sprites.Length];

                for (int i = 0; i < m_Sprites.Length; i++)
                {
                    m_Sprites[i].GetComponent<Renderer>().sharedMaterial = m_SharedMaterial;

                    m_BlueprintPieces[i] = new AtlasSpriteData(m_Sprites[i].CurrentSprite);
                    m_BlueprintPieces[i].Position = m_Sprites[i].transform.localPosition;
                    m_BlueprintPieces[i].Scale = m_Sprites[i].transform.localScale;
                    m_BlueprintPieces[i].EulerAngles = m_Sprites[i].transform.localEulerAngles;
                }

                if (m_Pattern != null)
                {
                    m_Pattern.Initialize(m_SharedMaterial);
                }
            }
        }

        /// <summary>
        /// Runs the base Start before Initialize, so the mask camera is set up after any base
        /// setup.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            Initialize();
        }

        /// <summary>
        /// Initilize required vertex info and mask camera
        /// </summary>
        public virtual void Initialize()
        {
            if (!m_IsInitialized)
            {
                // Gives every vertex of piece i the value (i + 1) / count; with 4 pieces they get
                // 0.25, 0.5, 0.75 and 1.0. Writing to sharedMesh changes the mesh asset itself, so
                // any other renderer using that mesh sees the same uv2. GetHitSprite decodes red
                // the same way, multiplying by the count and rounding.
                for (int i = 0; i < m_Sprites.Length; i++)
                {
                    Mesh mesh = m_Sprites[i].GetComponent<MeshFilter>().sharedMesh;
                    Vector2[] uv2 = new Vector2[mesh.vertexCount];

                    Vector2 bitmask = new Vector2((i + 1) / (float)m_Sprites.Length, 0);
                    for (int j = 0; j < uv2.Length; j++)
                    {
                        uv2[j] = bitmask;
                    }
                    mesh.uv2 = uv2;
                }

                Camera maskCamera = SingletonComponent<CreationStudioPersistentData>.Instance.MaskCamera;
                Bounds bounds = GetBounds();

                Vector3 maskPosition = bounds.center;
                // The camera sits 100 units below the model's z, centred on the x and y of the
                // bounds of all child renderers.
                maskPosition.z = transform.position.z + MASK_CAMERA_DEPTH;
                maskCamera.transform.position = maskPosition;

                maskCamera.aspect = 1;
                // With aspect 1 the view is square; orthographicSize is half its height, so bounds
                // of 6 by 10 give size 6 and a 12 by 12 view, one unit of margin on each side.
                maskCamera.orthographicSize = Mathf.Max(bounds.size.x, bounds.size.y) / 2 + 1;

                m_IsInitialized = true;
            }
        }
        #endregion

        #region Helper Methods

        #region Refresh Methods
        /// <summary>
        /// Applies the main colour, then the fabric pattern, then reconciles stickers against the
        /// current ClothingData.
        /// </summary>
        public virtual void ApplyClothingData()
        {
            RefreshColour();
            RefreshPattern();
            RefreshStickers();
        }
        public virtual void RefreshColour()
        {
            if (m_SharedMaterial == null)
            {
                return;
            }

            // The main ramp goes to _ColourTex and to the green channel of the pieces' vertex
            // colours.
            SetColourRamp(SingletonComponent<CreationStudioPersistentData>.Instance.ClothingData.ColorRamp, true);
        }

        public virtual void RefreshPattern()
        {
            if (m_SharedMaterial == null || m_Pattern == null)
            {
                return;
            }

            // The fabric ramp goes to _PatternColourTex and the blue channel; the pattern texture
            // is loaded by fabric ID, and a failed load leaves null assigned to _PatternTex.
            SetColourRamp(SingletonComponent<CreationStudioPersistentData>.Instance.ClothingData.Fabric.ColorRamp, false);

            string patternTexturePath = "Textures/Placeholder/Patterns/" + SingletonComponent<CreationStudioPersistentData>.Instance.ClothingData.Fabric.ID;
            Texture2D patternTexture = Resources.Load(patternTexturePath) as Texture2D;
            m_SharedMaterial.SetTexture("_PatternTex", patternTexture);

            m_Pattern.Euler = SingletonComponent<CreationStudioPersistentData>.Instance.ClothingData.Fabric.EulerAngles;
            m_Pattern.Scale = SingletonComponent<CreationStudioPersistentData>.Instance.ClothingData.Fabric.Scale;
        }

        public virtual void RefreshStickers()
        {
            List<DecorationAndStickerData> stickerList = SingletonComponent<CreationStudioPersistentData>.Instance.ClothingData.Decoration;
            // Keys to drop are gathered first because a Dictionary cannot be changed while its
            // Keys are being enumerated.
            List<GameObject> removalList = new List<GameObject>();

            Dictionary<GameObject, DecorationAndStickerData> stickerDictionary = SingletonComponent<CreationStudioPersistentData>.Instance.StickerGameObjectData;
            foreach (GameObject obj in stickerDictionary.Keys)
            {
                // Only active sticker objects whose data is no longer in the Decoration list are
                // removed; inactive entries stay even when their data is gone. Contains compares
                // with the data type's own equality.
                if (obj.activeSelf && !stickerList.Contains(stickerDictionary[obj]))
                {
                    removalList.Add(obj);
                }
            }
            for (int i = 0; i < removalList.Count; i++)
            {
                stickerDictionary.Remove(removalList[i]);

                TransformableController controller = removalList[i].GetComponentInChildren<TransformableController>();
                if (controller != null)
                {
                    // Unregistering before Destroy stops the controller from notifying this model;
                    // Destroy itself only takes effect at the end of the frame.
                    controller.UnregisterObserver(this);
                }

                Destroy(removalList[i]);
            }

            // Snapshot of the data still shown after removals; any Decoration entry not in it gets
            // a new sticker. Because the snapshot is not updated inside the loop, an entry listed
            // twice gets two stickers.
            List<DecorationAndStickerData> valuesList = new List<DecorationAndStickerData>(stickerDictionary.Values);
            for (int i = 0; i < stickerList.Count; i++)
            {
                if (!valuesList.Contains(stickerList[i]))
                {
                    InstantiateSticker(stickerList[i]);
                }
            }

            // New stickers are children of their pieces, so depths are reassigned after every add
            // or remove.
            ReorderStickerDepth();
        }
        #endregion

        /// <summary>
        /// Get the bounds that contains the renderers of sprites attached to this component
        /// </summary>
        public Bounds GetBounds()
        {
            // Starts from inverted extremes so the first renderer sets both limits; only x and y
            // are gathered, and callers here read only the x and y of the centre and size.
            Vector3 boundMin = Vector3.one * float.MaxValue;
            Vector3 boundMax = Vector3.one * float.MinValue;

            // Includes every child renderer, stickers as well as the pieces.
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            if (renderers.Length > 0)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    Bounds localBounds = renderers[i].bounds;

                    if (localBounds.max.x > boundMax.x)
                    {
                        boundMax.x = localBounds.max.x;
                    }
                    if (localBounds.min.x < boundMin.x)
                    {
                        boundMin.x = localBounds.min.x;
                    }
                    if (localBounds.max.y > boundMax.y)
                    {
                        boundMax.y = localBounds.max.y;
                    }
                    if (localBounds.min.y < boundMin.y)
                    {
                        boundMin.y = localBounds.min.y;
                    }
                }
            }
            else
            {
                // With no renderers, a 50-unit cube at this object's position is returned.
                return new Bounds(transform.position, Vector3.one * 50);
            }

            Bounds bounds = new Bounds();
            bounds.SetMinMax(boundMin, boundMax);
            return bounds;
        }

        /// <summary>
        /// Respond to sticker component transform updates (touch start - move - end)
        /// </summary>
        public override void OnNotify(ISubject aSubject, object aArgs)
        {
            base.OnNotify(aSubject, aArgs);

            // Notifications from other subjects or with other arguments are ignored.
            if (aSubject is TransformableController && aArgs is TransformableController.TouchStates)
            {
                GameObject stickerObject = ((TransformableController)aSubject).gameObject;
                TransformableController.TouchStates state = (TransformableController.TouchStates)aArgs;

                if (state == TransformableController.TouchStates.TouchStart)
                {
                    MoveStickerToFront(stickerObject);
                }
                else if (state == TransformableController.TouchStates.TouchMove)
                {
                    UpdateStickerTransformData(stickerObject);
                }
                else if (state == TransformableController.TouchStates.TouchEnd)
                {
                    UpdateStickerAnchor(stickerObject);
                }
            }
        }

        /// <summary>
        /// Find out which AtlasSprite the sticker has been dropped on, by rendering the sprites' vertex info
        /// and counting the pixels of each sprite under the sticker.
        /// Reading back all the pixels can be a performance bottleneck,
        /// therefore this method should be executed on occasion such as offline editing mode
        /// </summary>
        public AtlasSprite GetHitSprite(Renderer spriteRenderer)
        {
            Bounds bounds = spriteRenderer.bounds;
            int prevLayer = spriteRenderer.gameObject.layer;
            // The sticker is moved to the layer GameConstants names only for this render and put
            // back on its previous layer before returning.
            spriteRenderer.gameObject.layer = GameConstants.STICKER_COLLISION_LAYER;

            Camera camera = SingletonComponent<CreationStudioPersistentData>.Instance.StickerCollisionCamera;
            camera.enabled = true;

            Vector3 cameraPosition = bounds.center;
            cameraPosition.z = spriteRenderer.transform.position.z + STICKER_CAMERA_DEPTH;
            camera.transform.position = cameraPosition;
            // The view is fitted to the sticker's larger side with no margin, so the pixels cover
            // only the area under the sticker.
            camera.orthographicSize = Mathf.Max(bounds.size.x, bounds.size.y) / 2;

            RenderTexture renderTexture = camera.targetTexture;
            // ReadPixels copies from the active render texture, so the camera's target is made
            // active before rendering and cleared afterwards; StickerCollisionTexture must be at
            // least as large as that target.
            RenderTexture.active = renderTexture;
            camera.Render();

            Texture2D texture = SingletonComponent<CreationStudioPersistentData>.Instance.StickerCollisionTexture;
            texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            texture.Apply();
            RenderTexture.active = null;
            camera.enabled = false;

            Color[] colours = texture.GetPixels();
            int spriteCount = m_Sprites.Length;
            int[] pixelCounts = new int[spriteCount];
            for (int i = 0; i < colours.Length; i++)
            {
                // Rounds red times the piece count back to a 1-based index: with 4 pieces, red 0.5
                // gives 2, counted for m_Sprites[1]. Pixels with zero green or an index outside 1
                // to count are not counted.
                int spriteValue = Mathf.RoundToInt(colours[i].r * spriteCount);
                if (colours[i].g > 0 && spriteValue > 0 && spriteValue <= spriteCount)
                {
                    pixelCounts[spriteValue - 1]++;
                }
            }

            AtlasSprite hitSprite = null;
            int maxPixels = 0;
            for (int i = 0; i < spriteCount; i++)
            {
                // Strict greater-than keeps the lower index on a tie; if no piece got a pixel the
                // result is null.
                if (pixelCounts[i] > maxPixels)
                {
                    maxPixels = pixelCounts[i];
                    hitSprite = m_Sprites[i];
                }
            }

            spriteRenderer.gameObject.layer = prevLayer;
            return hitSprite;
        }
        #region Protected Methods
        /// <summary>
        /// Set the colour ramp texture for either the main sprite colour or the pattern colour
        /// on the shared material, and write the ramp index into the sprites' vertex colours
        /// </summary>
        protected virtual void SetColourRamp(ColourRampData data, bool mainTexture)
        {
            string colourTexturePath = "Textures/Placeholder/ColourRamps/" + data.ID;
            Texture2D colourTexture = Resources.Load(colourTexturePath) as Texture2D;
            string colourTexturePropertyName = mainTexture ? "_ColourTex" : "_PatternColourTex";
            m_SharedMaterial.SetTexture(colourTexturePropertyName, colourTexture);

            // Points at the middle of the ramp's row: were NUM_COLOUR_RAMPS 8, RampIndex 3 would
            // give 3.5 / 8 = 0.4375.
            float index = (data.RampIndex + 0.5f) / GameConstants.NUM_COLOUR_RAMPS;
            for (int i = 0; i < m_Sprites.Length; i++)
            {
                // Only green or blue is changed, so the other ramp's index and the remaining
                // channels are kept.
                Color vertexColour = m_Sprites[i].color;
                if (mainTexture)
                {
                    vertexColour.g = index;
                }
                else
                {
                    vertexColour.b = index;
                }
                m_Sprites[i].color = vertexColour;
            }
        }

        /// <summary>
        /// Instantiate a sticker gameobject from the data recorded
        /// </summary>
        protected void InstantiateSticker(DecorationAndStickerData stickerData)
        {
            string stickerPrefabPath = string.Format("Prefabs/Placeholder/Clothing/Stickers/{0}", stickerData.ID);
            GameObject stickerPrefab = Resources.Load(stickerPrefabPath) as GameObject;
            // A missing prefab logs an error and adds nothing to StickerGameObjectData, so the
            // next RefreshStickers tries to create it again.
            if (stickerPrefab == null)
            {
                Debug.LogError("Sticker prefab not found: " + stickerData.ID);
                return;
            }

            GameObject stickerInstance;
            for (int j = 0; j < m_Sprites.Length; j++)
            {
                // The sticker is made and parented for the first piece whose CurrentSprite matches
                // its AnchorName; none is made when no piece matches.
                if (m_Sprites[j].CurrentSprite == stickerData.AnchorName)
                {
                    stickerInstance = Instantiate(stickerPrefab);
                    stickerInstance.transform.parent = m_Sprites[j].transform;
                    stickerInstance.transform.localPosition = stickerData.Position;
                    stickerInstance.transform.localScale = stickerData.Scale;
                    stickerInstance.transform.localEulerAngles = stickerData.EulerAngles;

                    StickerTransformableController controller = stickerInstance.GetComponentInChildren<StickerTransformableController>();
                    if (controller != null)
                    {
                        // Registering makes the sticker's touch start, move and end reach
                        // OnNotify; ResetInitialScale runs after the data's scale has been
                        // applied.
                        controller.RegisterObserver(this);
                        controller.ResetInitialScale();
                    }

                    Collider2D collider = stickerInstance.GetComponentInChildren<Collider2D>();
                    if (collider != null)
                    {
                        collider.enabled = true;
                    }

                    Renderer stickerRenderer = stickerInstance.GetComponentInChildren<Renderer>();
                    Material material = stickerRenderer.sharedMaterial;
                    // Maps each original sticker material to one masked copy, so stickers built
                    // from the same material share it. The mask camera's position and size are
                    // copied in when the copy is first made.
                    Dictionary<Material, Material>  materialDict = SingletonComponent<CreationStudioPersistentData>.Instance.SharedStickerMaskMaterials;
                    if (material.HasProperty("_MaskTex"))
                    {
                        if (!materialDict.ContainsKey(material))
                        {
                            Material maskMaterial = Instantiate(material);
                            Camera maskCamera = SingletonComponent<CreationStudioPersistentData>.Instance.MaskCamera;
                            maskMaterial.SetTexture("_MaskTex", maskCamera.targetTexture);
                            maskMaterial.SetVector("_MaskCenter", maskCamera.transform.position);
                            // Width is the camera's full width (2 × size × aspect) and height its
                            // full height; size 6 with aspect 1 gives 12 by 12.
                            maskMaterial.SetVector("_MaskSize",
                                                    new Vector4(maskCamera.orthographicSize * 2 * maskCamera.aspect,
                                                                maskCamera.orthographicSize * 2,
                                                                0, 0));
                            materialDict[material] = maskMaterial;
                        }
                        stickerRenderer.sharedMaterial = materialDict[material];
                    }

                    // This entry is what RefreshStickers, ReorderStickerDepth and the touch
                    // handlers use to find the sticker's data.
                    SingletonComponent<CreationStudioPersistentData>.Instance.StickerGameObjectData[stickerInstance] = stickerData;
                    break;
                }
            }
        }

        /// <summary>
        /// Sort the depth of stickers of current active sticker list in order,
        /// and modify the structure by adjusting sticker orders
        /// </summary>
        protected void ReorderStickerDepth()
        {
            for (int i = 0; i < m_Sprites.Length; i++)
            {
                // Depth restarts for each piece, so stickers on different pieces reuse the same z
                // values.
                float depth = -0.01f;
                for (int j = 0; j < m_Sprites[i].transform.childCount; j++)
                {
                    GameObject childObject = m_Sprites[i].transform.GetChild(j).gameObject;
                    // Only direct children with a TransformableController that are also tracked
                    // stickers are counted; other children keep their z.
                    if (childObject.GetComponentInChildren<TransformableController>() != null &&
                        SingletonComponent<CreationStudioPersistentData>.Instance.StickerGameObjectData.ContainsKey(childObject))
                    {
                        Vector3 position = childObject.transform.localPosition;
                        position.z = depth;
                        childObject.transform.localPosition = position;

                        // DecorationAndStickerData is a reference type, since a property is
                        // assigned through the indexer, so this write changes the same object held
                        // in ClothingData.Decoration.
                        SingletonComponent<CreationStudioPersistentData>.Instance.StickerGameObjectData[childObject].Position = position;

                        // Later siblings get more negative z: the first sticker gets -0.01, the
                        // second -0.02, and so on.
                        depth += -0.01f;
                    }
                }
            }
        }

        /// <summary>
        /// Move the specific sticker gameobject to front when being touched
        /// </summary>
        protected void MoveStickerToFront(GameObject stickerObject)
        {
            Vector3 position = stickerObject.transform.localPosition;
            // Only the local z changes and the data is not updated; the TouchEnd handling
            // reassigns depth through ReorderStickerDepth.
            position.z = SELECTED_STICKER_DEPTH;
            stickerObject.transform.localPosition = position;
        }

        /// <summary>
        /// Update the sticker transform data by storing current transform info in data list
        /// </summary>
        protected void UpdateStickerTransformData(GameObject stickerObject)
        {
            // The indexer throws if the object is not a tracked sticker.
            DecorationAndStickerData stickerData = SingletonComponent<CreationStudioPersistentData>.Instance.StickerGameObjectData[stickerObject];
            stickerData.Position = stickerObject.transform.localPosition;
            stickerData.Scale = stickerObject.transform.localScale;
            stickerData.EulerAngles = stickerObject.transform.localEulerAngles;
        }

        /// <summary>
        /// Attach the sticker gameobject to a new anchor point (AtlasSprite) when being released from touch
        /// </summary>
        protected void UpdateStickerAnchor(GameObject stickerObject)
        {
            AtlasSprite prevSprite = stickerObject.GetComponentInParent<AtlasSprite>();
            // Runs the render-and-read hit test on every touch release.
            AtlasSprite hitSprite = GetHitSprite(stickerObject.GetComponentInChildren<Renderer>());
            DecorationAndStickerData data = SingletonComponent<CreationStudioPersistentData>.Instance.StickerGameObjectData[stickerObject];
            if (hitSprite == null)
            {
                // Dropped where no piece is under it: the data is removed from Decoration, and
                // RefreshStickers then destroys the still-active object.
                SingletonComponent<CreationStudioPersistentData>.Instance.ClothingData.Decoration.Remove(data);
                RefreshStickers();
            }
            else if (hitSprite != prevSprite)
            {
                // Setting transform.parent keeps the world position, so the new local values are
                // read back and stored; AnchorName lets InstantiateSticker put it on this piece
                // when it is created again.
                stickerObject.transform.parent = hitSprite.transform;

                data.AnchorName = hitSprite.CurrentSprite;
                data.Position = stickerObject.transform.localPosition;
                data.Scale = stickerObject.transform.localScale;
                data.EulerAngles = stickerObject.transform.localEulerAngles;

                ReorderStickerDepth();
            }
            else
            {
                // Moving the sticker to the last child makes ReorderStickerDepth give it the most
                // negative z on its piece.
                stickerObject.transform.SetAsLastSibling();
                ReorderStickerDepth();
            }
        }
        #endregion
        #endregion
    }
}
