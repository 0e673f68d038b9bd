/// <summary>
/// Имеет своей целью, нахождения и куда-то складывания стат. объектов, с определенным лейером 
/// из предложенного родителя
/// </summary>

using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FindStaticObjects : MonoBehaviour {

    //Родитель, в котором будем искать
    public Transform Parent;

    //Находим объекты
    public List< GameObject > objects = new List< GameObject >();

	//Ищем объекты 
	[ ContextMenu( "FindStatics" ) ]
	public void Set()
    {
        // A fresh list each run, so repeated runs do not pile up duplicates.
        objects = new List< GameObject >( );

        // By default this skips inactive objects and includes Parent itself.
        List< LODGroup > staticLod = Parent.GetComponentsInChildren< LODGroup >( ).ToList( );

        foreach ( var item in staticLod )
        {
            // If no "StaticBig" layer exists, NameToLayer gives -1 and nothing matches.
            if ( item.gameObject.layer == LayerMask.NameToLayer( "StaticBig" ) )
            {
                objects.Add( item.gameObject );
            }
        }
	}
}
