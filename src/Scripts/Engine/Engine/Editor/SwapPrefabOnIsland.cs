/*
 * Scatters prefabs over an island. The rectangle between PointLD and PointRU is split into
 * cellCount by cellCount cells. Each cell whose centre lies inside the polygon formed by
 * PoligonParent's children gets up to itemInCell jittered points. For each point, the terrain
 * splat map picks a colour channel, and the PutTemplates with that Channel supplies a weighted
 * random prefab. The instance is placed under newTestParent and dropped onto the surface with
 * SetOnTerrain.Set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MSystem.Utility;
using WelneTo.Helper;

namespace WelneTo.Helper
{
	[Serializable]
	public class PutTemplate
	{
		public GameObject Object;
		/// <summary>
		/// Relative weight of this prefab within its set.
		/// </summary>
		public int Count = 1;
	}

	[Serializable]
	public class PutTemplates
	{
		public List <PutTemplate> templates;
		/// <summary>
		/// Matched against "R", "G" or "B" from GetMaxChannel; a set with any other value is never
		/// chosen.
		/// </summary>
		public String Channel = String.Empty;
	}

	public class SwapPrefabOnIsland : MonoBehaviour
	{
		public bool use_color_map;
		public Transform newTestParent;
		public Transform PoligonParent;
		public int cellCount = 3;

		public int itemInCell = 3;

		public Transform PointLD;
		public Transform PointRU;

		public List <PutTemplates> Templates;
		[ContextMenu( "SwapPrefabOnIsland" )]
		public void SwapAround( )
		{
			StartCoroutine( SetPrefab( ) );
		}

		/// <summary>
		/// All work runs before the single yield, so the whole scatter finishes inside the
		/// StartCoroutine call.
		/// </summary>
		public IEnumerator SetPrefab( )
		{
			Debug.Log( "SwapPrefabOnIsland Start" );
			var pointLD = PointLD.transform.position;
			var pointRU = PointRU.transform.position;

			// Example: LD x 0, RU x 300 and cellCount 3 give dX 100 and cell centres at 50, 150
			// and 250.
			var dX = ( pointRU.x - pointLD.x ) / cellCount;
			var dZ = ( pointRU.z - pointLD.z ) / cellCount;

			var poligon = new Vector3[PoligonParent.childCount];
			for ( var i = 0;
				i < poligon.Length;
				i++ )
			{
				poligon[i] = PoligonParent.GetChild( i ).position;
			}

			for ( var ix = 0;
				ix < cellCount;
				ix++ )
			{
				for ( var iz = 0; iz < cellCount; iz++ )
				{
					var pos = new Vector3( );
					pos.x = pointLD.x + dX * ix + dX / 2;
					pos.z = pointLD.z + dZ * iz + dZ / 2;
					pos.y = 0;

					if ( !pos.PointInPoligon( poligon ) )
					{
						continue;
					}

					for ( var i = 0;
						i < itemInCell;
						i++ )
					{
						var lpos = new Vector3( );
						lpos = pos;
						// Jitter of up to half a cell keeps the point in its cell. Rejected points
						// are not retried, so a cell may get fewer than itemInCell objects.
						lpos.x += UnityEngine.Random.Range( -dX / 2, +dX / 2 );
						lpos.z += UnityEngine.Random.Range( -dZ / 2, +dZ / 2 );

						if ( !lpos.PointInPoligon( poligon ) )
						{
							continue;
						}

						var color = GetTerrainColor( lpos );

						// Clear means no Map surface lies under the point.
						if ( color == Color.clear )
						{
							continue;
						}

						var template = GetObject( color );
						if ( template == null )
						{
							continue;
						}
						var go = Instantiate( template );
						go.name = template.name;
						go.transform.parent = newTestParent;
						go.transform.localScale = template.transform.localScale;

						go.transform.position = lpos;

						// The height stays 0 until here; dropping onto the terrain sets the final
						// height.
						SetOnTerrain.Set( go.transform, 1000, false );

						go.SetActive( true );
					}
				}
			}
			Debug.Log( "SwapPrefabOnIsland End" );
			yield return null;
		}

		/// <summary>
		/// получить отношение RGB в котоором объект должен ставиться именно в этой точке
		/// </summary>
		/// <returns></returns>
		private Color GetTerrainColor(Vector3 position)
		{
			// Samples the material's _Control texture at the hit's texture coordinate. Without
			// use_color_map, any Map hit yields red, so only the "R" set is used.
			if (Physics.Raycast(position + Vector3.up * 1000, Vector3.down, out RaycastHit hit))
			{
				if (hit.collider.tag == "Map")
				{
					var r = hit.transform.GetComponent<Renderer>();
					var mat = r.sharedMaterial;
					var splat = mat.GetTexture("_Control") as Texture2D;

					var Xt = (int)(splat.width * hit.textureCoord.x);
					var Yt = (int)(splat.height * hit.textureCoord.y);

					if ( use_color_map )
					{
						return splat.GetPixel( Xt, Yt );
					}

					return Color.red;

				}
			}

			return Color.clear;
		}

		private GameObject GetObject( Color color )
		{
			string channel = GetMaxChannel( color );
			var put = Templates.Find( r => r.Channel == channel );

			return put != null ? GetRandomObject( put ) : null;
		}

		/// <summary>
		/// Ties favour R, then G, then B. When alpha alone is largest, the default "R" is kept. For
		/// example, (0.2, 0.5, 0.3, 0) gives "G".
		/// </summary>
		private string GetMaxChannel( Color color )
		{
			var ret = "R";
			if ( color.r >= color.g && color.r >= color.b && color.r >= color.a )
			{
				ret = "R";
			}
			else if ( color.g >= color.r && color.g >= color.b && color.g >= color.a )
			{
				ret = "G";
			}
			else if ( color.b >= color.r && color.b >= color.g && color.b >= color.a )
			{
				ret = "B";
			}
			return ret;
		}

		/// <summary>
		/// Weighted pick: counts 1 and 3 give a total of 4, so rnd 0 picks the first and 1 to 3 the
		/// second. Items with Count 0 are never picked, and an empty or all-zero set returns null.
		/// </summary>
		private GameObject GetRandomObject(PutTemplates putTemplate)
		{
			var count = 0;
			putTemplate.templates.ForEach( r => count += r.Count );
			var rnd = UnityEngine.Random.Range( 0, count );
			foreach ( var item in putTemplate.templates )
			{
				rnd -= item.Count;
				if ( rnd < 0 )
				{
					return item.Object;
				}
			}
			return null;
		}
	}
}
