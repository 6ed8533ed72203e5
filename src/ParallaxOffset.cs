/*
 * Scrolls the renderer's texture horizontally each frame while keeping the vertical offset read at
 * Start. When isLevel is set, the scroll rate is scaled by the level speed.
 */
using UnityEngine;
namespace NORDEREN
{
	/// <summary>
	/// Add this class to a repeating background prefab to have its texture scroll
	/// </summary>
	public class ParallaxOffset : MonoBehaviour 
	{
		public float Speed;
		public static ParallaxOffset CurrentParallaxOffset;
		protected float _position;
		protected float yOffset;
		public bool isLevel = true;

		protected virtual void Start ()
		{
			CurrentParallaxOffset = this;
			yOffset = this.GetComponent<Renderer>().material.mainTextureOffset.y;
		}

		protected virtual void Update () 
		{
			if (isLevel)
			{
				if (LevelManager.Instance != null)
				{
					// For example, Speed 30, level speed 2 and a 0.02 s frame add 30/300 × 2 ×
					// 0.02 = 0.004.
					_position += Speed/300.0f*LevelManager.Instance.Speed*Time.deltaTime;
				}
			}
			else
			{
				_position += Speed/300.0f*Time.deltaTime;
			}

			// Subtracting 1 once the offset passes 1 keeps it from growing without bound as the
			// texture wraps.
			if(_position>1.0f)
			{
				_position--;
			}

			this.GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (_position,yOffset);
		}
	}
}
