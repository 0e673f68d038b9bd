/*
 * Gives every AnimalObject found in the scene a uniqueId of maxCount times its typeId plus a
 * per-type counter starting at 1. With maxCount 10000, animals of type 2 get 20001, 20002 and so
 * on, in the order FindObjectsOfType returns.
 */
using UnityEngine;
using System.Collections.Generic;
using SurvivalClient.EditorHelper;

namespace SurvivalClient.EditorHelper
{
	public class SetUniqueIdAnimals : MonoBehaviour
	{
        /// <summary>
        /// Last number issued per typeId, rebuilt on each Set run.
        /// </summary>
        Dictionary<int, int> dicCount;

		public int maxCount = 10000;
		[ ContextMenu( "SetID" ) ]
        public void Set()
        {
            dicCount = new Dictionary< int, int >( );
            var objects = GameObject.FindObjectsOfType< AnimalObject >( );
            foreach ( var res in objects )
            {
                int count = DictGetValue( res.typeId );
                count++;
                res.uniqueId = maxCount * res.typeId + count;
                DictSetVlue( res.typeId, count );
            }
        }

        private int DictGetValue( int key )
        {
            if ( !dicCount.ContainsKey( key ) )
            {
                return 0;
            }
            return dicCount[ key ];
        }

        private void DictSetVlue( int key, int val )
        {
            if ( !dicCount.ContainsKey( key ) )
            {
                dicCount.Add( key, val );
                return;
            }
            dicCount[ key ] = val;
        }
	}
}
