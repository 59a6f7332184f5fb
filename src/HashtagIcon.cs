using System.Collections.Generic;

using NorleRia.Dressup;
using NorleRia.Dressup.Progression.VFX;

using NorleRia.Utilities;
using UnityEngine;

/// <summary>
/// Hashtag logo in game.
/// </summary>
public class HashtagIcon : MonoBehaviour
{
	#region Inspector Members
	/// <summary>
	/// Text align to center.
	/// </summary>
	[SerializeField]
	private AlignToRenderer m_TextAlign;

	/// <summary>
	/// Center align to left.
	/// </summary>
	[SerializeField]
	private AlignToRenderer m_CenterAlign;

	/// <summary>
	/// Right align to center.
	/// </summary>
	[SerializeField]
	private AlignToRenderer m_RightAlign;

	/// <summary>
	/// List of icon mesh renderers.
	/// </summary>
	[SerializeField]
	private List<MeshRenderer> m_Sprites;

	/// <summary>
	/// Ref to localized text.
	/// </summary>
	[SerializeField]
	private LocalizedText m_Text;

	/// <summary>
	/// Ref to center sprite anchor.
	/// </summary>
	[SerializeField]
	private Transform m_CenterSpriteAnchor;

	/// <summary>
	/// VFX contoller.
	/// </summary>
	[SerializeField]
	private VFXController m_VFXController;

	/// <summary>
	/// Anchor that will bounce.
	/// </summary>
	[SerializeField]
	private Transform m_HashtagBounceAnchor;

	/// <summary>
	/// Component in charge of fading in hashtag.
	/// </summary>
	[SerializeField]
	private FadeComponent m_FadeInVFXComponent;

	/// <summary>
	/// Component in charge of fading out hashtag.
	/// </summary>
	[SerializeField]
	private FadeComponent m_FadeOutVFXComponent;
	#endregion

	#region Members
	/// <summary>
	/// Cache for setting materials.
	/// </summary>
	private Dictionary<Material, Material> m_SharedMaterials = new Dictionary<Material, Material>();

	/// <summary>
	/// Cached meshes.
	/// </summary>
	private List<Mesh> m_Meshes = new List<Mesh>();

	/// <summary>
	/// Cached mesh colors.
	/// </summary>
	private List<Color[]> m_MeshColors = new List<Color[]>();

	/// <summary>
	/// List of materials for VFX.
	/// </summary>
	private List<Material> m_HashtagMaterials = new List<Material>();

	/// <summary>
	/// Invariant current hashtag.
	/// </summary>
	private string m_Hashtag = string.Empty;

	/// <summary>
	/// Hashtag parts size.
	/// </summary>
	private Vector3 m_Size = Vector3.zero;
	#endregion

	#region Properties
	/// <summary>
	/// Gets the hashtag parts.
	/// </summary>
	/// <value>The hashtag parts.</value>
	public List<MeshRenderer> HashtagParts
	{
		get { return m_Sprites;}
	}

	/// <summary>
	/// Gets the size.
	/// </summary>
	/// <value>The size.</value>
	public Vector3 Size
	{
		get 
		{
			// Recomputed on every read. Width is the sum of all part widths and height is that of
			// the last part, so parts 1, 3 and 1 wide give a width of 5.
			m_Size = Vector3.zero;

			foreach(MeshRenderer part in m_Sprites)
			{
				m_Size.x += part.bounds.size.x;
				m_Size.y = part.bounds.size.y;
			}

			return m_Size;
		}
	}
	#endregion

	#region Public Interface
	/// <summary>
	/// Sets the hashtag.
	/// </summary>
	/// <param name="localizedHashtag">Localized hashtag.</param>
	/// <param name="realign">If set to <c>true</c> will realign position and size.</param>
	public void SetHashtag(string localizedHashtag, bool realign = true)
	{
		// The same string serves as the invariant key for colours and matching and as the display
		// text.
		SetHashtag(localizedHashtag, localizedHashtag, realign);
	}

	/// <summary>
	/// Sets the hashtag.
	/// </summary>
	/// <param name="invariantLocalizedHashtag">Invariant localized hashtag.</param>
	/// <param name="localizedHashtag">Localized hashtag.</param>
	/// <param name="realign">If set to <c>true</c> will realign position and size.</param>
	public void SetHashtag(string invariantLocalizedHashtag, string localizedHashtag, bool realign = true)
	{
		// Colours and IsMatchingIcon use this invariant key; only the displayed text uses the
		// localized one.
		m_Hashtag = invariantLocalizedHashtag;
		m_Text.UpdateText(TagManager.GetHashtagText(localizedHashtag));
		// Always resize to center at 1
		m_CenterSpriteAnchor.localScale = Vector3.one;
		Vector3 temp = m_CenterSpriteAnchor.localScale;
		// Needs at least two parts, with m_Sprites[1] measured as the centre piece. Scale is reset
		// first so an earlier stretch does not enter the ratio: text 3 wide over a centre piece
		// 0.5 wide gives an x scale of 6.
		temp.x = m_Text.gameObject.GetRendererBounds().size.x / m_Sprites[1].bounds.size.x;
		m_CenterSpriteAnchor.localScale = temp;

		if(realign)
		{
			// Alignment runs after the centre is stretched so the other pieces line up with its
			// new width.
			Realign();
		}

		SetVertexColour(m_Hashtag);

		if (m_HashtagBounceAnchor != null)
		{
			// This object's world position is saved and put back, so moving the bounce anchor does
			// not shift the icon itself.
			Vector3 currentPosition = transform.position;
			m_HashtagBounceAnchor.position = m_Sprites[1].transform.position;
			transform.position = currentPosition;
		}

		SetVFXColours(m_Hashtag);

		if(m_VFXController != null)
		{
			m_VFXController.Initialize();
		}
	}


	/// <summary>
	/// Determines whether this hashtag icon is matching icon the specified hashtag.
	/// </summary>
	/// <returns><c>true</c> if this instance is matching icon the specified hashtag; otherwise, <c>false</c>.</returns>
	/// <param name="hashtag">Hashtag.</param>
	public bool IsMatchingIcon(string hashtag)
	{
		// CompareTo is culture-sensitive; a null argument compares greater and gives false.
		return m_Hashtag.CompareTo(hashtag) == 0;
	}

	/// <summary>
	/// Plays the success VFX.
	/// </summary>
	public void PlaySuccesVFX()
	{
		// Restores the baseline materials first, so SetColour keys its cache by the original
		// materials rather than by tinted copies.
		SetVertexColour(string.Empty);
		SetColour(m_Hashtag);
		m_VFXController.PlayEffect(OnVFXDone);
	}

	/// <summary>
	/// Skip success VFX.
	/// </summary>
	public void SkipSuccessVFX()
	{
		m_VFXController.SkipVFX();
	}

	/// <summary>
	/// Realign this instance.
	/// </summary>
	public void Realign()
	{
		m_TextAlign.Realign();
		m_CenterAlign.Realign();
		m_RightAlign.Realign();
	}

	/// <summary>
	/// Sets the hashtag alpha.
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	public void SetHashtagAlpha(float alpha)
	{
		// SetVertexColour also puts the baseline materials back on every part.
		Color colour = TagManager.GetHashtagColor(m_Hashtag);
		colour.a = alpha;
		SetVertexColour(colour);
	}
	#endregion

	#region Private Implementation
	/// <summary>
	/// Raises the VFX done event.
	/// </summary>
	private void OnVFXDone()
	{
		// Resetting vertex colours also restores the baseline materials, so the tinted copies are
		// used only while the effect runs.
		SetVertexColour(m_Hashtag);
		m_VFXController.Initialize();
	}

	/// <summary>
	/// Sets the VFX colours.
	/// </summary>
	/// <param name="hashtag">Invariant hashtag.</param>
	private void SetVFXColours(string hashtag)
	{
		if(m_FadeInVFXComponent != null)
		{
			m_FadeInVFXComponent.SetColors(TagManager.GetHashtagColor(hashtag), TagManager.GetHashtagHighlightColor(hashtag));
		}

		if(m_FadeOutVFXComponent != null)
		{
			m_FadeOutVFXComponent.SetColors(TagManager.GetHashtagHighlightColor(hashtag), TagManager.GetHashtagColor(hashtag));
		}
	}

	/// <summary>
	/// Sets the colour.
	/// </summary>
	/// <param name="hashtag">Hashtag.</param>
	private void SetColour(string hashtag)
	{
		foreach(MeshRenderer part in m_Sprites)
		{
			if(m_SharedMaterials.ContainsKey(part.sharedMaterial))
			{
				// Copies are keyed by source material and built once. Their colour is set again on
				// each use, so a later hashtag sharing the source material gets its own tint.
				m_SharedMaterials[part.sharedMaterial].color = TagManager.GetHashtagColor(hashtag);
				part.sharedMaterial = m_SharedMaterials[part.sharedMaterial];
			}
			else
			{
				Material material = new Material(part.sharedMaterial);
				material.color = TagManager.GetHashtagColor(hashtag);
				m_SharedMaterials.Add(part.sharedMaterial, material);
				part.sharedMaterial = material;
			}
		}
	}

	/// <summary>
	/// Sets the vertex colour.
	/// </summary>
	/// <param name="hashtag">Hashtag.</param>
	private void SetVertexColour(string hashtag)
	{
		SetVertexColour(TagManager.GetHashtagColor(hashtag));
	}

	/// <summary>
	/// Sets the vertex colour.
	/// </summary>
	/// <param name="color">Color.</param>
	private void SetVertexColour(Color color)
	{
		for (int i = 0; i < m_Sprites.Count; i++)
		{
			if (m_Meshes.Count == i)
			{
				// MeshFilter.mesh gives this renderer its own mesh instance, so these vertex
				// colours do not reach other objects sharing the asset.
				m_Meshes.Add(m_Sprites[i].GetComponent<MeshFilter>().mesh);
			}

			if (m_HashtagMaterials.Count == i)
			{
				// The first call records each part's current material as its baseline, and later
				// calls put that baseline back. All caches are index-aligned with m_Sprites, so
				// the list must not be reordered after first use.
				m_HashtagMaterials.Add(m_Sprites[i].sharedMaterial);
			}
			else
			{
				m_Sprites[i].sharedMaterial = m_HashtagMaterials[i];
			}

			if (m_MeshColors.Count == i)
			{
				m_MeshColors.Add(new Color[m_Meshes[i].vertexCount]);
			}
			else if (i < m_MeshColors.Count)
			{
				// The array is reused unless the mesh's vertex count has changed.
				if (m_MeshColors[i].Length != m_Meshes[i].vertexCount)
				{
					m_MeshColors[i] = new Color[m_Meshes[i].vertexCount];
				}
			}

			for (int j = 0; j < m_MeshColors[i].Length; j++)
			{
				m_MeshColors[i][j] = color;
			}

			// Assigning the array is what applies the colours to the mesh; editing the cached
			// array alone does not.
			m_Meshes[i].colors = m_MeshColors[i];
		}
	}
	#endregion
}
