/*
 * Each UniqueIdGroupResources gives its Type to every ResourceObject below it. Each resource also
 * gets a uniqueId of 1000 times Type plus a per-Type counter that starts at 0 and continues across
 * groups of the same Type. Type 3 resources thus get 3000, 3001 and on. GetMinValue and
 * GetMaxValue give the 3000 to 3999 range, which holds only while a Type has at most 1000
 * resources.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SurvivalClient.EditorHelper
{
	public class SetUniqueIdResources : MonoBehaviour
	{
        static int maxCount = 1000;

        Dictionary<int, int> dicCount;

		[ ContextMenu( "SetID" ) ]
        public void Set()
        {
            dicCount = new Dictionary< int, int >( );
            var objects = GameObject.FindObjectsOfType< UniqueIdGroupResources >( );
            foreach ( var groupe in objects )
            {
                int count = DictGetValue( groupe.Type );
                var resources = groupe.gameObject.GetComponentsInChildren<ResourceObject>();
                for (int i = 0; i < resources.Length; i++)
                {
                    resources[i].typeId = groupe.Type;
                    resources[i].uniqueId = maxCount * groupe.Type + count;
                    count++;
                }
                // Storing the counter lets a later group of the same Type continue numbering
                // instead of restarting.
                DictSetVlue( groupe.Type, count );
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

        public static int GetMinValue( int type )
        {
            return maxCount * ( type );
        }

        public static int GetMaxValue( int type )
        {
            return maxCount * ( type + 1 ) - 1;
        }
	}
}
