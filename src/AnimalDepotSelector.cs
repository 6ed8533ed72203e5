/*
 * Turns a Lean Touch selection of a depot into choosing its map. `OnSelect` ignores taps that land
 * on UI, or that come before login, while depot selection is disabled, while a full-screen UI is
 * open or while the ship moves. A locked depot shows a message; otherwise `SelectMap` stores the
 * depot's map id, notifies `ShipManager` and saves. `AnimalDepot` also calls `SelectMap` after a
 * level-up, so it needs no touch.
 */
using Lean.Touch;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.EventSystems;

namespace NORDEREN
{
    public class AnimalDepotSelector : LeanSelectableBehaviour
    {

        AnimalDepot depot;

        protected virtual void Start()
        {
            // The `AnimalDepot` on the same object supplies `mapID` and the lock state.
            depot = GetComponent<AnimalDepot>();
        }

        protected override void OnSelect(LeanFinger finger)
        {
            // A touch over a UI element is left to the UI and never selects the depot behind it.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            // 处于未登录状态，不响应选择
            if (!ShipManager.Instance.isLogin)
            {
                return;
            }

            // 不确认是否处于播片演示阶段
            if (!ShipManager.Instance.canSelectAnimalDepot)
            {
                return;
            }

            if (UIManager.Instance() != null && UIManager.Instance().FullScreenUIIsOpen())
            {
                return;
            }

            if (ShipManager.Instance.isShipMove)
            {
                return;
            }

            // A locked depot plays a click and shows the `MessageTip2` text instead of selecting.
            if (depot.isLock())
            {
                MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip2"), MessageBox.ShowType.Normal, null, null, string.Empty);
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            }
            else
            {
                SelectMap();
            }
        }

        public void SelectMap()
        {
            // The selection is set before `SetOnSelect` runs, and saved after it.
            PersistentSingleton<GameManager>.Instance.setup.selectMap = depot.mapID;

            ShipManager.Instance.SetOnSelect();
            PersistentSingleton<GameManager>.Instance.setup.Save();
        }

        /// <summary>
        /// Both checks only return early, so deselection currently has no effect in any state.
        /// </summary>
        protected override void OnDeselect()
        {
            // 处于未登录状态，不响应取消选择
            if (!ShipManager.Instance.isLogin)
            {
                return;
            }

            // 不确认是否处于播片演示阶段
            if (!ShipManager.Instance.canSelectAnimalDepot)
            {
                return;
            }
        }

    }
}
