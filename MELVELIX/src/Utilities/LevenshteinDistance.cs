using System;
using System.Linq;


namespace MELVELIX.Utilities
{
	/// <summary>
	/// Edit distance: minimum number of single-character inserts, deletes or substitutions.
	/// </summary>
	public static class LevenshteinDistance
	{
		/// <summary>
		/// Compute the distance between two strings.
		/// </summary>
		/// <returns>Distanz</returns>
		public static int Calculate(string source1, string source2)
		{
			// Null arguments throw here.
			var source1Length = source1.Length;
			var source2Length = source2.Length;
			var matrix = new int[source1Length + 1, source2Length + 1];

			// Es gibt nichts zu tun
			if (source1Length == 0) return source2Length;
			if (source2Length == 0) return source1Length;

			// Matrix wird mit den Default-Values vorbelegt
			for (var i = 0; i <= source1Length; matrix[i, 0] = i++) ;
			for (var j = 0; j <= source2Length; matrix[0, j] = j++) ;

			// Levenshtein-Distanz-Algorithmus
			for (var i = 1; i <= source1Length; i++)
			{
				for (var j = 1; j <= source2Length; j++)
				{
					var cost = (source2[j - 1] == source1[i - 1]) ? 0 : 1;
					// Delete, insert or substitute, whichever is cheapest; "Haus" to "Maus" gives
					// 1.
					matrix[i, j] = System.Math.Min(
						System.Math.Min(matrix[i - 1, j] + 1, matrix[i, j - 1] + 1),
						matrix[i - 1, j - 1] + cost);
				}
			}

			// Die Distanz steht an der Stelle [source1Length, source2Length]
			return matrix[source1Length, source2Length];
		}
	}
}
