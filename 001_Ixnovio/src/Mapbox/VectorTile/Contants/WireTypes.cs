namespace Mapbox.VectorTile.Contants
{
	/// <summary>
	/// How to find the length of the data types used in a protobuf. The data is stored as tags and values. A tag/key can be for instance {1 : string}, {1 : int}. Where
	/// 1 is the id/field number and the type is the wire type. The type string will tell the code how many bytes ahead it should parse to find the value for that key.
	/// See more: https://developers.google.com/protocol-buffers/docs/encoding
	/// </summary>
public enum WireTypes : int 
	{
		/// <summary>
		/// The varint.
		/// </summary>
		VARINT = 0,

		/// <summary>
		/// The fixed64.
		/// </summary>
		FIXED64 = 1,

		/// <summary>
		/// The bytes.
		/// </summary>
		BYTES = 2,

		/// <summary>
		/// The fixed32.
		/// </summary>
		FIXED32 = 5,

		/// <summary>
		/// The undefined.
		/// </summary>
		UNDEFINED = 99
	}
}
