// Stand-in for SmoothMoves (2D skeletal animation): BoneAnimation, playing its clips through the legacy Animation beside it.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	[RequireComponent(typeof(Animation))]
	public class BoneAnimation : MonoBehaviour
	{
		// Whether bone colors are animated each frame.
		public bool updateColors;
		Material[] originals;
		Dictionary<Material, Material> swaps = new Dictionary<Material, Material>();

		public AnimationState this[string clipName] { get { return GetComponent<Animation>()[clipName]; } }

		public void CrossFade(string clipName) { GetComponent<Animation>().CrossFade(clipName); }

		public void Stop() { GetComponent<Animation>().Stop(); }

		// The bone of that name anywhere under this object.
		public Transform GetBoneTransform(string boneName) { return Find(transform, boneName); }

		static Transform Find(Transform t, string name)
		{
			foreach (Transform c in t)
			{
				if (c.name == name) return c;
				Transform f = Find(c, name);
				if (f != null) return f;
			}
			return null;
		}

		// Draws with toMat wherever the mesh's own material is fromMat.
		public void SwapMaterial(Material fromMat, Material toMat)
		{
			Renderer r = GetComponent<Renderer>();
			if (r == null) return;
			if (originals == null) originals = r.sharedMaterials;
			swaps[fromMat] = toMat;
			Material[] m = (Material[])originals.Clone();
			for (int i = 0; i < m.Length; i++)
				if (m[i] != null && swaps.ContainsKey(m[i])) m[i] = swaps[m[i]];
			r.sharedMaterials = m;
		}
	}
}
