/*
 * Tracks a set of child Gold coins and tells LevelManager when every one has been picked. Awake
 * subscribes to each coin's OnPickedEnd, and each enable resets the remaining count, so a reused
 * group counts afresh.
 */
using UnityEngine;

namespace NORDEREN
{
    public class GoldGroup : MonoBehaviour
    {
        protected int _coinCount;
		protected int _activeCoinCount;
        protected GV.PoolItemType _type;
		public GV.PoolItemType Type { get { return _type; } }

		public int ActiveCoinNum
		{
			get{ return _activeCoinCount;}
		}
       
        void Awake()
        {
            OnSetAwake();
        }

        void OnEnable()
        {
            OnSetOnEnable();
        }
      
        protected virtual void OnSetAwake()
		{
			SetType();
		}
        protected virtual void OnSetOnEnable()
		{
			_activeCoinCount = _coinCount;
		}

        protected virtual void SetType()
        {
            // GetComponentsInChildren without includeInactive skips inactive children; with no
            // coins, the group keeps a zero count and the default type.
            Gold[] componentsInChildren = this.gameObject.GetComponentsInChildren<Gold>();
            if (componentsInChildren != null && componentsInChildren.Length > 0)
			{
                _coinCount = componentsInChildren.Length;
                _type = GV.PoolItemType.Coin;
				for (int i = 0; i < _coinCount; i++)
				{
					var coin = componentsInChildren[i];
					coin.OnPickedEnd += OnCoinPicked;
				}
			}
        }
        protected virtual void OnCoinPicked()
		{
			// Reports only when the count reaches exactly zero: with 5 coins the fifth pick
			// reports 5, and later picks go negative without reporting.
			if((_activeCoinCount-=1)==0)
			{
                LevelManager.Instance.ObtainAllGoldInAGroup(_coinCount);
			}
		}
    }
}
