using UnityEngine;

namespace MSystem.Utility
{
	public static class Vector3Extensions
	{
		// Лежит ли точка внутри многоугольника (вершины по порядку) на плоскости XZ
		public static bool PointInPoligon(this Vector3 point, Vector3[] poligon)
		{
			bool inside = false;
			for (int i = 0, j = poligon.Length - 1; i < poligon.Length; j = i++)
			{
				Vector3 a = poligon[i];
				Vector3 b = poligon[j];
				if ((a.z > point.z) != (b.z > point.z) &&
					point.x < (b.x - a.x) * (point.z - a.z) / (b.z - a.z) + a.x)
				{
					inside = !inside;
				}
			}
			return inside;
		}
	}
}
