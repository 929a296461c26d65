namespace DataFilesConfig.DataSignature
{
	using System;

	using Utils;

	/// <summary>
	/// One unit of a signature pattern, either a whole byte or a nibble. Elements are matched in
	/// order, with the byte index and bit position advanced by each element's length.
	/// </summary>
	public interface ISignatureElement : IDeepClonable<ISignatureElement>
	{
		#region properties

		/// <summary>
		/// Compares element representation with buffer data
		/// </summary>
		Boolean TryMathch(Byte[] buffer, Int32 offset, Int32 bitOffset);

		/// <summary>
		/// Element's size in bits
		/// </summary>
		Int32 ElementBitsLength
		{
			[System.Diagnostics.DebuggerStepThrough]
			get;
		}

		/// <summary>
		/// String format of the element
		/// </summary>
		String StringRepresentation
		{
			[System.Diagnostics.DebuggerStepThrough]
			get;
		}

		#endregion
	}
}
