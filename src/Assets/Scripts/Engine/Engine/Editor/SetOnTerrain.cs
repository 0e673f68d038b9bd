/*
 * Drops transforms onto the highest tagged surface below them. A ray is cast down from
 * hightRaycast above the object, and only hits on colliders tagged Map, StaticResource or House
 * are kept, with the highest one winning. The object moves there and can be tilted to the surface
 * normal; SwapPrefabOnIsland also uses the static Set.
 */
using System.Collections.Generic;
using MSystem.Utility;
using SurvivalClient.Storage;
using UnityEngine;

namespace WelneTo.Helper
{
	public class SetOnTerrain : MonoBehaviour
	{
		public bool isRotate;

		public float UpCorrect;
		public float hightRaycast = 1000f;

		[ContextMenu( "SetOnTerrain child" )]
		public void SetChilds()
		{
			var maxI = transform.childCount;

			for ( var i = maxI - 1;
				i >= 0;
				i-- )
			{
				var child = transform.GetChild( i );
				Set( child, hightRaycast, isRotate, UpCorrect );
			}
		}

		[ContextMenu( "SetOnTerrain" )] public void Set( )
		{
			Set( transform, hightRaycast, isRotate, UpCorrect );
		}


		/// <summary>
		/// Position becomes the hit point plus UpCorrect along the normal, so UpCorrect 0.5 on flat
		/// ground lifts the object half a unit. With IsCorrect, a result farther than 2 units from
		/// UserControlPerson.instance snaps onto that position.
		/// </summary>
		public static void Set( Transform obj, float hight, bool isRotate, float UpCorrect = 0f, bool IsCorrect = false )
		{
			var point = GetPoint( obj, hight );
			obj.position = point.point + UpCorrect * point.normal;
			if ( isRotate )
			{
				obj.up = point.normal;
			}
			if ( IsCorrect )
			{
				var dist = Vector3.Distance( obj.position, UserControlPerson.instance.position );
				if ( dist > 2f )
				{
					obj.position = UserControlPerson.instance.position;
				}
			}
		}

		static TerrainPoint GetPoint( Transform obj, float hight )
		{
			return GetPoint( obj, obj.transform.position, hight );
		}

		static TerrainPoint GetPoint( Transform obj, Vector3 pos, float hight )
		{
			var all = new List <RaycastHit>( );
			all = FindPointOnMap( obj, pos, hight );

			if ( all.Count > 0 )
			{
				var point = FindMaxY( all );
				return new TerrainPoint( point.point, point.normal );
			}
			// With no qualifying hit, the current position and up vector are kept, so only the
			// UpCorrect offset applies.
			return new TerrainPoint( obj.transform.position, obj.transform.up );
		}

		static List< RaycastHit > FindPointOnMap( Transform obj, Vector3 pos, float hight )
		{
			var ret = new List< RaycastHit >();

			var allHits = Physics.RaycastAll(
				                  pos + Vector3.up * hight,
				                  Vector3.down
			                  );

			foreach ( var item in allHits )
			{
				// CompareTag throws for a tag not defined in the project, so such colliders are
				// logged and skipped.
				try
				{
					if ( ( item.collider.CompareTag( "Map" )
					       || item.collider.CompareTag( "StaticResource" )
					       || item.collider.CompareTag( "House" ) )
					     && !item.collider.gameObject.Equals( obj.gameObject ) )
					{
						ret.Add( item );
					}
				}
				catch
				{
					Debug.Log( item.collider.name );
				}
			}
			return ret;
		}

		/// <summary>
		/// Needs a non-empty list, which GetPoint checks; on equal heights the earliest hit wins.
		/// </summary>
		static RaycastHit FindMaxY( List< RaycastHit > list )
		{
			var maxIndex = 0;
			var maxY = list [ 0 ].point.y;
			for ( var i = 1; i < list.Count; i++ )
			{
				if ( list [ i ].point.y > maxY )
				{
					maxIndex = i;
					maxY = list [ i ].point.y;
				}
			}
			return list [ maxIndex ];
		}
	}

	public class TerrainPoint
	{
		public Vector3 point;
		public Vector3 normal;

		public TerrainPoint( Vector3 point, Vector3 normal )
		{
			this.point = point;
			this.normal = normal;
		}
	}
}
