// Stands in for Unity's Transform: the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, le, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();

		internal IEnumerable<Transform> Tree() => kids.ToArray().SelectMany(k => k.Tree()).Prepend(this);
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
		public Transform root => (object)par == null ? this : par.root;
		public Transform parent { get => par; set => SetParent(value); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, s = lossyScale;
			Quaternion r = rotation;
			par?.kids.Remove(this);
			par = p;
			p?.kids.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = r;
				localScale = (object)p == null ? s : Div(s, p.lossyScale);
			}
			Engine.Refresh(go);
		}
		public bool IsChildOf(Transform p) { for (var t = this; (object)t != null; t = t.par) if (ReferenceEquals(t, p)) return true; return false; }
		// Path "a/b" below this transform.
		public Transform Find(string name)
		{
			var t = this;
			foreach (var n in name.Split('/'))
				if ((object)(t = t.kids.FirstOrDefault(k => k.go.name == n)) == null) return null;
			return t;
		}
		public Transform FindChild(string name) => Find(name);

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set { lr = value; le = value.eulerAngles; } }
		public Vector3 localEulerAngles { get => le; set { le = new Vector3(Mathf.Repeat(value.x, 360), Mathf.Repeat(value.y, 360), Mathf.Repeat(value.z, 360)); lr = Quaternion.Euler(value); } }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position
		{
			get => (object)par == null ? lp : par.TransformPoint(lp);
			set => lp = (object)par == null ? value : par.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => (object)par == null ? lr : par.rotation * lr;
			set => localRotation = (object)par == null ? value : Quaternion.Inverse(par.rotation) * value;
		}
		public Vector3 eulerAngles { get => (object)par == null ? le : rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		/// <summary>
		/// Scales multiply component by component, ignoring rotation, so under a rotated parent
		/// with uneven scale this stub can differ from Unity, which derives lossyScale from the
		/// world matrix.
		/// </summary>
		public Vector3 lossyScale => (object)par == null ? ls : Vector3.Scale(par.lossyScale, ls);
		public Vector3 forward => rotation * Vector3.forward;

		// A zero scale (a hidden parent) divides as 1, so a child keeps usable values.
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
		public Vector3 TransformPoint(Vector3 p) { p = lp + lr * Vector3.Scale(ls, p); return (object)par == null ? p : par.TransformPoint(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { if ((object)par != null) p = par.InverseTransformPoint(p); return Div(Quaternion.Inverse(lr) * (p - lp), ls); }
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : TransformDirection(translation);
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			var q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = lr * q; else rotation = q * rotation;
		}
		// The old Unity call: angle in radians, axis in local space.
		public void RotateAroundLocal(Vector3 axis, float angle) => localRotation = lr * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
	}
}
