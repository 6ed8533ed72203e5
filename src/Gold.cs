/*
 * A pickable coin of type 0 or 1, with the type rolled on each enable from a per-level rate table.
 * LevelManager replaces that table with its silver_coin_rate whenever that array is non-empty. The
 * type picks the display, the pick sound, the pick effect and the gold multiplier. When picked,
 * the coin pays gold, counts a task, cuts the skill cooldown, invokes OnPickedEnd and adds ride
 * time.
 */
using UnityEngine;
using UnityEngine.Events;
namespace NORDEREN
{
	public class Gold : PickableObject
	{
		public int type { get;protected set; }
		public int GoldToAdd = 1;
		public float reduceSkillCD=1;
		protected Vector3 _parentOffset;
		void Awake()
		{
		}
		public float radius=0.3f;
		protected string[] resName =new string[]{ "yinbi", "jinbi" };
		protected GameObject[] displayObjs;
		protected string[] effectName =new string[]{ "yinbi", "jinbi" };
		/// <summary>
		/// 银币、金币
		/// </summary>
		float[] typeRatio =new float[]{ 0.5f, 1f };

		public UnityAction OnPickedEnd;

		/// <summary>
		/// Indexed by current level minus one; each value is the chance out of 10000 of rolling
		/// type 0.
		/// </summary>
		private int[] silverRates = new int[]{ 10000, 5000, 2500, 0, 0, 0, 0, 0, 0, 0, 0 };

		void Start()
		{
		}
		/// <summary>
        /// 银币金币获取几率
        /// </summary>
        /// <returns></returns>
        public virtual int GetCurrentType()
		{
			// Level 1 reads index 0, so the level must be within the table. Draws run 0 to 9999
			// and a result ≤ rate gives type 0, so a rate of 10000 always gives type 0 and 5000
			// gives it for 5001 of 10000 draws.
			int listLv = LevelManager.Instance.GetCurLevelLv()-1;
            int silverRate = silverRates[listLv];

            int result = UnityEngine.Random.Range(0, 10000);
            if (result <= silverRate)
            {
                return 0;
            }
            return 1;
        }
        void OnDrawGizmos()
        {
        }
		protected virtual void OnEnable()
		{
            
            if(LevelManager.Instance.silver_coin_rate!=null && LevelManager.Instance.silver_coin_rate.Length>0)
            {
                silverRates = LevelManager.Instance.silver_coin_rate;
            }
            int curType= GetCurrentType();

            
			
			if (displayObjs == null) {
				displayObjs= new GameObject[resName.Length];
			}
            // The previous type's display is hidden before type is reassigned, so only the new one
            // stays active.
            if(displayObjs[type] != null)
            {
                displayObjs[type].SetActive(false);
            }
            type = curType;
			if (displayObjs[type]!=null) {
				displayObjs[type].SetActive(true);
			}else
			{
				displayObjs[type] =PersistentSingleton<ResManager>.Instance.Load(resName[type]);
				displayObjs[type].transform.parent=transform;
				displayObjs[type].transform.localPosition=Vector3.zero;
			}
			// The display's AudioSource, if it has one, supplies the pick sound.
			if (displayObjs[type].GetComponent<AudioSource>() ) {
				PickSoundFx= displayObjs[type].GetComponent<AudioSource>().clip;
            }

        }
		protected virtual void OnDisable()
		{

			
		}
		protected override void ObjectPicked()
		{
            GameObject effect = LevelManager.Instance.PlayLevelEffect(effectName[type]);
            effect.SetActive(true);
            effect.transform.position = this.transform.position;
			// Gold paid is GoldToAdd × typeRatio; with GoldToAdd 1, type 0 pays 0.5 and type 1
			// pays 1.
			LevelManager.Instance.AddGold(GoldToAdd*typeRatio[type],false);
			LevelManager.Instance.AddGoldTask(1);
			if(reduceSkillCD >0)
			{
				LevelManager.Instance.reduceSkillCD(reduceSkillCD);
			}
			if ( OnPickedEnd!=null)
			{

				OnPickedEnd();
			}
			LevelManager.Instance.addRideTime();
		}
	}
}
