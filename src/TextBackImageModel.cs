/*
 * Describes a text background image: its name, image and thumbnail paths, category, type, four
 * paddings, minimum size and scale, all freely settable. Clone returns a shallow MemberwiseClone
 * copy, so any reference-typed values stay shared with the original.
 */
using System;

namespace PriviZo.FlyingText3D
{
	[Serializable]
	public class TextBackImageModel : ITextBackImageModel, ICloneable
	{
		public  string name
		{
			set;
			get;
		}
		public  string path
		{
			set;
			get;
		}
		public  string thumbnailPath
		{
			set;
			get;
		}

		public ItemTextBackImageCategory category {
			set;
			get;
		}

		public ItemTextBackImageType backType{
			set;
			get;
		}

		public float padding_top{
			set;
			get;
		}

		public float padding_bottom{
			set;
			get;
		}

		public float padding_left{
			set;
			get;
		}

		public float padding_right{
			set;
			get;
		}

		public float min_height{
			set;
			get;
		}

		public float min_width{
			set;
			get;
		}
		public float scale
		{
			set;
			get;
		}


		public  object Clone()
		{
			return this.MemberwiseClone();
		}


	}
}
