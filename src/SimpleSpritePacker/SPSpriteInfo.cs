/*
 * Pairs a source asset with the sprite built from it, and provides a name, a size for comparison,
 * and ordering by name.
 */
using System;
using UnityEngine;

namespace SimpleSpritePacker
{
	[Serializable]
	public class SPSpriteInfo : IComparable<SPSpriteInfo>
	{
		public UnityEngine.Object source;
		public UnityEngine.Sprite targetSprite;


		public string name
		{
			get
			{
				if (targetSprite != null)
					return targetSprite.name;
				else if (source != null)
					return source.name;
				return string.Empty;
			}
		}

		/// <summary>
		/// A 64x32 Texture2D source gives (64, 32). When a source is set but is neither a Texture2D
		/// nor a Sprite, this returns zero even if targetSprite exists.
		/// </summary>
		public Vector2 sizeForComparison
		{
			get
			{
				if (source != null) 
				{
					if (source is Texture2D) 
					{
						return new Vector2 (((Texture2D)source).width, ((Texture2D)source).height);
					} 
					else if (source is Sprite) 
					{
						return (source as Sprite).rect.size;
					}
				} 
				else if (targetSprite != null) 
				{
					return targetSprite.rect.size;
				}
				return Vector2.zero;
			}
		}

		/// <summary>
		/// Orders by name using string.CompareTo, which is a culture-sensitive comparison.
		/// </summary>
		public int CompareTo(SPSpriteInfo other)
		{
			return name.CompareTo(other.name);
		}

	}
}
