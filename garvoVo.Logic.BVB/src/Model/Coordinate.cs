/*
 * Mutable X and Y pair that BB7x7 maps to square index 7 * Y + X.
 */
namespace garvoVo.Logic.BVB.Model
{
	[System.Serializable]
	public class Coordinate
	{
		public int X { get; set; }
		public int Y { get; set; }

		// Empty constructor for testing
		public Coordinate() {}

		public Coordinate(int x, int y){
			X = x;
			Y = y;
		}
	}
}
