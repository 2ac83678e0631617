// Stand-in for the Unity engine: Transform (local pose, parent/children, world pose kept on re-parenting).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return (object)par != null ? par.TransformPoint(lp) : lp; }
			set { lp = (object)par != null ? par.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return (object)par != null ? par.rotation * lr : lr; }
			set { lr = (object)par != null ? Quaternion.Inverse(par.rotation) * value : value; }
		}

		internal Vector3 lossyScale => (object)par != null ? Vector3.Scale(par.lossyScale, ls) : ls;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;
		internal Transform root => (object)par != null ? par.root : this;
		public int childCount => kids.Count;
		public int GetChildCount() => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
		/// <summary>
		/// Rebuilt from world position, rotation and lossyScale, so it can carry no shear; Unity's
		/// matrix is the product of the parents' matrices and differs when a rotated child sits
		/// under a non-uniformly scaled parent.
		/// </summary>
		public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

		public Transform parent
		{
			get { return par; }
			set
			{
				if ((object)value == par) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if ((object)par != null) par.kids.Remove(this);
				par = value;
				if ((object)par != null) par.kids.Add(this);
				position = p;
				rotation = r;
				ls = (object)par != null ? Vector3.Divide(s, par.lossyScale) : s;
				Host.Refresh(go);
			}
		}

		public void DetachChildren()
		{
			foreach (Transform k in kids.ToArray()) k.parent = null;
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.kids.Find(k => k.go.objName == part);
				if ((object)t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) => Find(name);
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : rotation * translation;
		public void Rotate(Vector3 axis, float angle) => lr = lr * Quaternion.AngleAxis(angle, axis);

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = lp + lr * Vector3.Scale(ls, position);
			return (object)par != null ? par.TransformPoint(p) : p;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)par != null ? par.InverseTransformPoint(position) : position;
			return Vector3.Divide(Quaternion.Inverse(lr) * (p - lp), ls);
		}
	}

	public enum Space
	{
		World = 0,
		Self = 1
	}
}
