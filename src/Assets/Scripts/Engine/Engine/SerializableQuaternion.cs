/*
 * Serializable struct holding quaternion x, y, z and w, with implicit conversions to and from
 * UnityEngine.Quaternion that copy the components as they are, without normalizing.
 */
using System;
using UnityEngine;


#region SerializableQuaternion

[ Serializable ] public struct SerializableQuaternion {
    public float x;
    public float y;
    public float z;
    public float w;

    public SerializableQuaternion( float rX, float rY, float rZ, float rW ) {
        x = rX;
        y = rY;
        z = rZ;
        w = rW;
    }

    /// <summary>
    /// Identity prints as [0, 0, 0, 1], using the current culture's number format.
    /// </summary>
    public override string ToString( ) {
        return String.Format( "[{0}, {1}, {2}, {3}]", x, y, z, w );
    }

    public static implicit operator Quaternion( SerializableQuaternion rValue ) {
        return new Quaternion( rValue.x, rValue.y, rValue.z, rValue.w );
    }

    public static implicit operator SerializableQuaternion( Quaternion rValue ) {
        return new SerializableQuaternion( rValue.x, rValue.y, rValue.z, rValue.w );
    }
}
#endregion
