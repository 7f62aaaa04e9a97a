/*
 * Exception type that carries only a message, which is passed unchanged to the base Exception.
 */
using System;

namespace PriviZo.FlyingText3D.ClipperLib
{
	internal class ClipperException : Exception
	{
		public ClipperException(string description) : base(description)
		{
		}
	}
}
