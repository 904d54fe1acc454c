namespace Mapbox.VectorTile.Contants
{
	/// <summary>
	/// How the data for a part of geomtry data is stored is based on what command has been used. If the command is Move to, then the data is embedded as part of the int.
	/// </summary>
	public enum Commands : int 
	{
		/// <summary>
		/// Move to.
		/// http://boundlessgeo.com/2013/09/how-to-read-mapboxvectortile-format/
		/// </summary>
		MoveTo = 1, 

		/// <summary>
		/// Line to.
		/// http://boundlessgeo.com/2013/09/how-to-read-mapboxvectortile-format/
		/// </summary>
		LineTo = 2, 

		/// <summary>
		/// Close path.
		/// http://boundlessgeo.com/2013/09/how-to-read-mapboxvectortile-format/
		/// </summary>
		ClosePath = 7
	}
}
