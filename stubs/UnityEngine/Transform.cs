// Stand-in for Unity's engine: Transform, the position, rotation and scale of a GameObject in a
// parent/child hierarchy. It replaces Unity's native transform hierarchy, with Unity's
// conventions: left-handed, Euler angles in degrees applied Z, X, Y, and RotateAround /
// RotateAroundLocal taking radians; a rotation set on it is kept at unit length.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPos = Vector3.zero;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = Quaternion.Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = Quaternion.Normalize(parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value); }
		}

		internal Vector3 lossyScale
		{
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPos = position;
				Quaternion worldRot = rotation;
				Vector3 worldScale = lossyScale;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = worldPos;
				rotation = worldRot;
				localScl = value == null ? worldScale : Vector3.Divide(worldScale, value.lossyScale);
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public int GetChildCount()
		{
			return children.Count;
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			return Vector3.Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
		}

		internal Vector3 InverseTransformVector(Vector3 v)
		{
			Vector3 p = parentTransform == null ? v : parentTransform.InverseTransformVector(v);
			return Vector3.Divide(Quaternion.Inverse(localRot) * p, localScl);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				Vector3 x = InverseTransformVector(Vector3.right);
				Vector3 y = InverseTransformVector(Vector3.up);
				Vector3 z = InverseTransformVector(Vector3.forward);
				Vector3 t = InverseTransformPoint(Vector3.zero);
				m.SetColumn(0, x.x, x.y, x.z, 0);
				m.SetColumn(1, y.x, y.y, y.z, 0);
				m.SetColumn(2, z.x, z.y, z.z, 0);
				m.SetColumn(3, t.x, t.y, t.z, 1);
				return m;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Quaternion r = Quaternion.Euler(xAngle, yAngle, zAngle);
			if (relativeTo == Space.Self)
				localRot = localRot * r;
			else
				rotation = r * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(xAngle, yAngle, zAngle, Space.Self);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z, Space.Self);
		}

		/// <summary>Unity 4's obsolete form: turns about a world axis through the object, the angle in radians.</summary>
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
		}

		/// <summary>Unity 4's obsolete form: turns about a local axis, the angle in radians.</summary>
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			localRot = localRot * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}
	}
}
