/*
 * Extends VButton with a lock that is opened by watching an ad or by paying coins. numLock holds
 * the view state (0 open, 1 ad-locked, 2 coin-locked), and SetView shows the lock icon or the coin
 * price for it. Clicks on a locked button run the unlock popups, and clicks on an open one go out
 * through onClickLockButton.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;
using System.Linq;

public class VButtonLock : VButton {

    public static Subject<VButtonLock> onClickLockButton = new Subject<VButtonLock>();

    [Header("Закрытая кнопка")]

    [Header("Объекты")]
    public Image lockImage;
    public GameObject coinObj;
    public Text costText;
    [Header("Настройки")]
    public bool isScene = false;
    [Tooltip("0-Открыто -1-Закрыто рекламой 2-Закрыто монетой")]
    public int cost = 0;
    public int typeButton = 0;

    [HideInInspector]
    public IntReactiveProperty numLock = new IntReactiveProperty(-1);

	/// <summary>
	/// Calls SetOnEnable so the base VButton click wiring still runs for this subclass.
	/// </summary>
	void OnEnable () 
	{
        SetOnEnable();
        cost = Setting.Inst.GetCostValue(nameObject, id);
        // Subscribed before the assignment below, so SetView runs with the current value right
        // away and again when numLock changes.
        numLock.TakeUntilDisable(gameObject).Subscribe(x => SetView());
        // A zero cost or an open save entry gives 0; otherwise a positive cost gives 2 (coins) and
        // a negative cost gives 1 (ad). For example, cost 50 still locked gives 2.
        numLock.Value = cost == 0 || !Setting.Inst.GetSaveLockValue(nameObject + id) ? 0 : cost > 0 ? 2 : 1;
        //-Установка события на разблокировку кнопки
        VButton.onClick.Where(x => x.nameObject == nameObject && x.id == id).TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            // The save entry is checked again at click time, so a button opened since it was
            // enabled is treated as open.
            if (Setting.Inst.GetSaveLockValue(nameObject + id))
            {
                if (typeButton == 0)
                {
                    if (cost == -1)
                    {
                        //-Разблокировка кнопки рекламой
                        VAdsPopup.Init(3, 0, 0, 0);
                        VAdsPopup.eventOk.Take(1).Subscribe(__ => 
                        {
                            Setting.Inst.OnLockSaveItem(nameObject + id);
                            numLock.Value = 0;
                        }).AddTo(VAdsPopup.disPopup);
                    }
                    else if (Setting.Inst.COIN.Value >= cost)
                    {
                        //-Разблокировка кнопки монетами
                        VAdsPopup.Init(2, 0, cost, 0);
                        // Coins are taken only when the popup's OK fires, and Take(1) takes a
                        // single confirmation.
                        VAdsPopup.eventOk.Take(1).Subscribe(__ => {
                            Setting.Inst.COIN.Value -= cost;
                            Setting.Inst.OnLockSaveItem(nameObject + id);
                            numLock.Value = 0;
                        }).AddTo(VAdsPopup.disPopup);
                    }
                    else
                    {
                        //-Разблокировка кнопки недостающее количество монет при нажатии на рекламу
                        VAdsPopup.Init(1, Setting.Inst.db.coinForAds, cost, Setting.Inst.COIN.Value);
                        // Not enough coins: the ad adds coinForAds and saves, but the button stays
                        // locked, so the player has to click again to buy it.
                        VAdsPopup.eventOk.Take(1).Subscribe(__ =>
                        {
                            Setting.Inst.COIN.Value += Setting.Inst.db.coinForAds;
                            Setting.Inst.SaveProgress();
                        }).AddTo(VAdsPopup.disPopup);                       
                    }
                }                 
            }
            else
            {
                onClickLockButton.OnNext(this);//-Нажатие на открытую кнопку
            }
        });
	}

    /// <summary>
    /// Only typeButton 0 changes its look; the price text is written even when the button is open.
    /// </summary>
    public void SetView()
    {
        if(typeButton == 0)
        {
            if (lockImage != null)
            {
                lockImage.gameObject.SetActive(numLock.Value == 1);//-Для кнопки закрытой рекламой
            }
            if (coinObj != null)
            {
                coinObj.gameObject.SetActive(numLock.Value == 2);//-Для кнопки закрытой монетами цена больше 0
            }
            if (costText != null)
            {
                costText.text = cost.ToString();
            }
        }
    }
}
