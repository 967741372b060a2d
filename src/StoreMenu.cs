/*
 * Store menu screen. Start finds the Store component on the same object and builds it. After two
 * end-of-frame waits, it highlights the navigation button for the tab ScrollSnap's current page.
 * OnPageScrollValueChanged keeps that highlight in sync. Back presses are ignored while the buy
 * dialog is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class StoreMenu : SimpleMenu<StoreMenu>
{
    [SerializeField] private ScrollSnap _tabsScrollSnap;
    [SerializeField] private NaviBarHandler _naviBarHandler;
    private Store _store;

    private void Start()
    {
        // The component is looked up only if it has not already been set, and SetupStore runs
        // right after.
        if (_store == null)
        {
            _store = GetComponent<Store>();
        }
        
        _store.SetupStore();

        StartCoroutine(LateStart());
    }

    //lateStart for the scrollsnap to setup before updating the naviBarHandler
    private System.Collections.IEnumerator LateStart()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        OnPageScrollValueChanged();
    }

    public void OnPageScrollValueChanged()
    {
        _naviBarHandler.HighlightPageButton(_tabsScrollSnap.CurrentPage());
    }

    public override void OnBackPressed()
    {
        // Stops the menu from closing underneath an open buy dialog.
        if (_store.BuyDialog.gameObject.activeInHierarchy)
        {
            return;
        }
        
        base.OnBackPressed();
    }
}
