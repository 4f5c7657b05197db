/*
 * Holds eight hand-set offset values on a GUI object and gives each a getter that adds the same
 * value from its parent, which in turn adds its own parent's. The result is the total along the
 * unbroken run of ancestors that carry this component. Awake caches the transform that every
 * getter reads, so the getters work only after Awake has run on this object and on each ancestor
 * in that run.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts
{
	public class GuiSpriteParent : MonoBehaviour
	{
		[FormerlySerializedAs("X_by_width")]
		public float XByWidth;

		[FormerlySerializedAs("X_by_height")]
		public float XByHeight;

		[FormerlySerializedAs("Y_by_width")]
		public float YByWidth;

		[FormerlySerializedAs("Y_by_height")]
		public float YByHeight;

		[FormerlySerializedAs("Collider_x_by_width")]
		public float ColliderXByWidth;

		[FormerlySerializedAs("Collider_x_by_height")]
		public float ColliderXByHeight;

		[FormerlySerializedAs("Collider_y_by_width")]
		public float ColliderYByWidth;

		[FormerlySerializedAs("Collider_y_by_height")]
		public float ColliderYByHeight;

		/// <summary>
		/// Set in Awake. Until then it is null, and any getter throws a NullReferenceException when
		/// it reads the parent.
		/// </summary>
		private Transform _transform;

		private void Awake()
		{
			_transform = transform;
		}

		/// <summary>
		/// Recursion stops at the first ancestor without this component, even if a higher one has
		/// it. Example: a child with 0.1 under a parent with 0.2 under a plain transform gives 0.3.
		/// If the parent lacked the component, the child would return 0.1 whatever sat above it.
		/// </summary>
		public float GetXByWidth()
		{
			var result = XByWidth;

			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
				result += _transform.parent.GetComponent<GuiSpriteParent>().GetXByWidth();

			return result;
		}

		public float GetYByWidth()
		{
			var result = YByWidth;

			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
				result += _transform.parent.GetComponent<GuiSpriteParent>().GetYByWidth();

			return result;
		}

		public float GetXByHeight()
		{
			var result = XByHeight;

			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
				result += _transform.parent.GetComponent<GuiSpriteParent>().GetXByHeight();

			return result;
		}

		public float GetYByHeight()
		{
			var result = YByHeight;

			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
				result += _transform.parent.GetComponent<GuiSpriteParent>().GetYByHeight();

			return result;
		}

		/// <summary>
		/// The collider getters follow the same parent-summing rule as the position getters, using
		/// their own four fields.
		/// </summary>
		public float GetColliderXByWidth()
		{
			var result = ColliderXByWidth;

			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
				result += _transform.parent.GetComponent<GuiSpriteParent>().GetColliderXByWidth();

			return result;
		}

		public float GetColliderYByWidth()
		{
			var result = ColliderYByWidth;

			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
				result += _transform.parent.GetComponent<GuiSpriteParent>().GetColliderYByWidth();

			return result;
		}

		public float GetColliderXByHeight()
		{
			var result = ColliderXByHeight;

			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
				result += _transform.parent.GetComponent<GuiSpriteParent>().GetColliderXByHeight();

			return result;
		}

		public float GetColliderYByHeight()
		{
			var result = ColliderYByHeight;

			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
				result += _transform.parent.GetComponent<GuiSpriteParent>().GetColliderYByHeight();

			return result;
		}
	}
}
