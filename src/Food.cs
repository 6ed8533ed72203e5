/*
 * A pickable food that shows one randomly chosen display and, when picked, adds ScoreToAdd and
 * shortens the skill cooldown. Each enable re-rolls the display and puts the food back at the
 * offset from its parent recorded in Awake.
 */
using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// can display different UI or play different animations to describe different food?
	/// </summary>
	public class Food : PickableObject
	{
		public int ScoreToAdd= 10;
       	public GameObject[] displays;
		public float reduceSkillCD=1;
		public UnityEngine.Vector2 Range=UnityEngine.Vector2.zero;
		protected bool _firstEnable;
		protected UnityEngine.Vector3 _parentOffset;

		void Awake()
		{
			// Needs a parent at Awake; the offset is stored in world space.
			_parentOffset = transform.position - transform.parent.position;
		}
		void Start()
		{
			// Start runs after the first OnEnable, so the first display is rolled twice.
			// Random.Range excludes the upper bound, giving indices 0 to Length − 1.
			int index = Random.Range(0, displays.Length);
            for (int x = 0; x < displays.Length; x++)
            {
                if (index == x)
				{
					displays[x].SetActive(true);
				}else
				{
					displays[x].SetActive(false);
				}
            }
		}
		protected virtual void OnEnable()
		{
			int index = Random.Range(0, displays.Length);
            for (int x = 0; x < displays.Length; x++)
            {
                if (index == x)
				{
					displays[x].SetActive(true);
				}else
				{
					displays[x].SetActive(false);
				}
            }
			transform.position = transform.parent.position + _parentOffset;
		}
		protected virtual void OnDisable()
		{

			
		}
		protected override void ObjectPicked()
		{
			LevelManager.Instance.AddScore(ScoreToAdd,true);
			if(reduceSkillCD >0)
			{
				LevelManager.Instance.reduceSkillCD(reduceSkillCD);
			}
		}
	}
}
