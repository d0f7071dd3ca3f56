/*
 * Serializable exception with only a parameterless constructor and the protected serialization
 * constructor, so it carries no custom message.
 */
using System;
using System.Runtime.Serialization;

namespace RuntimeSupport
{
	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : Exception
	{
		protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public OpenMPWithMultipleAppdomainsException()
		{
		}
	}
}
