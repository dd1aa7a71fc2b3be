/*
 * Floats an open/close button pair beside the current selection of scene instances and, when
 * opened, shows a context menu with reset-rotation, copy/paste and delete entries. SetItems stores
 * the selection and opens or closes the menu. LateUpdate then re-anchors the container every frame
 * to the right of the selection's 2D gizmo bounds and, while the menu is shown, keeps the menu
 * under the open button. Opening and closing each record one statistics event per selected item,
 * tagged with its runtime type name. _lastIsShow is static, so its shown state is shared by every
 * instance of this dialog.
 */
using PriviZo.DataProvider.BaseData;
using PriviZo.Statistic;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BasicOperation;
using CameraManager = SylaTec.CameraManager;
using SylaTec;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgplayitemmenu.ab")]
    class DlgPlayItemMenu : DlgBase
    {
        RectTransform _contianerRT;
        Button _btnOpen = null;
        Button _btnClose = null;

        protected override void OnEnter( )
        {
            base.OnEnter( );

            _contianerRT =  transform.Find( "Container" )as RectTransform;
            _btnOpen = _contianerRT.FindDeepChildComponent<Button>( "BtnOpen", true );
            _btnClose = _contianerRT.FindDeepChildComponent<Button>( "BtnClose", true );

            _btnOpen.onClick.AddListener( OnOpenMenu );
            _btnClose.onClick.AddListener( OnCloseMenu );
        }

        /// <summary>
        /// Leaving this dialog also closes the context menu it opened and drops the reference, so
        /// the next open creates a fresh one.
        /// </summary>
        protected override void OnExit( )
        {
            base.OnExit( );

            if ( _dlgContenxtMenu != null )
            {
                UIManager.Instance.Close( _dlgContenxtMenu );
                _dlgContenxtMenu = null;

            }
        }

        /// <summary>
        /// Runs after the frame's updates, so the button and menu follow items or camera that moved
        /// this frame.
        /// </summary>
        void LateUpdate( )
        {
            RefreshItemMenuPosition( _tempItem );

            if ( _lastIsShow && _dlgContenxtMenu != null )
            {
                RefreshContextMenuPosition( _dlgContenxtMenu );
            }
        }

        /// <summary>
        /// Selection last passed to SetItems; may be null or empty.
        /// </summary>
        List<BaseInstance> _tempItem = null;
        public void SetItems( List<BaseInstance> item ,bool autoOpenMenu)
        {
            _tempItem = item;
            if ( item != null && item.Count > 0 )
            {
                RefreshItemMenuPosition( item );         

            }

            // Cleared just before the test, so the branch below is decided by autoOpenMenu alone.
            _lastIsShow = false;

            if ( autoOpenMenu || _lastIsShow )
            {
                // Auto open menu
                OnOpenMenu( );
            }
            else
            {
                OnCloseMenu( );
            }
        }

        /// <summary>
        /// Collects each instance's Root, gets their combined 2D gizmo bounds and anchors the
        /// container beside the upper-right corner. It does nothing while this dialog's GameObject
        /// is inactive.
        /// </summary>
        void RefreshItemMenuPosition( List<BaseInstance> item )
        {
            if ( item != null && gameObject.activeSelf)
            {
                List<GameObject> objs = new List<GameObject>(item.Count);
                for ( int i = 0; i < item.Count; i++ )
                {
                    objs.Add( item[i].Root );
                }

                var bounds = BasicOperation.GizmoGeneral.GetGizmo2DBounds( objs,false );
                // x sits the gizmo padding plus 10 to the right of the bounds, and y is expressed
                // as an offset from the top edge. For example, with a screen height of 1080 and
                // upperRight.y of 800, y becomes -280.
                var pos = new Vector2(bounds.upperRight.x + EasyGizmoManager.GIZMO_FRAME_PADDING + 10, bounds.upperRight.y-Screen.height);
                // Rounded to whole pixels to keep the UI crisp.
                pos.x = Mathf.RoundToInt( pos.x );
                pos.y = Mathf.RoundToInt( pos.y );
                _contianerRT.anchoredPosition = pos;
            }

        }


        /// <summary>
        /// Set by OnOpenMenu and cleared by SetItems and OnCloseMenu; LateUpdate and OnCloseMenu
        /// read it.
        /// </summary>
        static bool _lastIsShow = false;
        DlgNoFocusContextMenu _dlgContenxtMenu = null;
        /// <summary>
        /// Swaps to the close button first. With no selection nothing else happens. Otherwise the
        /// menu dialog is created once, with an exit subscription, and on later openings it is
        /// cleared and refilled.
        /// </summary>
        void OnOpenMenu( )
        {
            SetToggleActive( false);

            
            if ( _tempItem != null && _tempItem.Count > 0 )
            {
                if ( _dlgContenxtMenu == null )
                {
                    _dlgContenxtMenu = UIManager.Instance.Open<DlgNoFocusContextMenu>( );
                    _dlgContenxtMenu.onExitAction += OnCloseContextMenu;

                }
                else
                {
                    _dlgContenxtMenu.ClearMenu( );
                }

                List<MenuElement> elements = new List<MenuElement>();

                // Same item type
                if (IsAllSameType(_tempItem)  )
                {

                }

                if ( elements.Count > 0 )
                {
                    elements.Add( new MenuItemSplitLine( ) );
                }

                var rotationItem = new MenuItemResetRotation();
                // The reset-rotation entry is active only when some selected item has a rotation
                // change.
                rotationItem.isActive = rotationItem.HaveRotationChange( _tempItem );
                rotationItem.isAutoCloseSelf = false;
                elements.Add( rotationItem );

                var copyItem = new MenuItemCopyAndPasteItems();
                copyItem.isAutoCloseSelf = false;
                elements.Add( copyItem );

                var deleteItem = new MenuItemDeleteItem();
                deleteItem.isAutoCloseSelf = false;
                elements.Add( deleteItem );

                _dlgContenxtMenu.CreateMenu( elements );
                _dlgContenxtMenu.SetAutoClose( false);
                // Positioned immediately so the menu does not appear at a stale spot before the
                // next LateUpdate.
                RefreshContextMenuPosition(_dlgContenxtMenu);

                _lastIsShow = true;
                // Records one Play_OpenMenu event per selected item, each with a single "Type"
                // entry holding the runtime class name.
                if ( _tempItem != null && _tempItem.Count > 0 )
                {
                    for ( int i = 0; i < _tempItem.Count; i++ )
                    {
                        var dic = new Dictionary<string, string>( );
                        Type t = _tempItem[i].GetType( );
                        var temps = t.Name;
                        dic.Add( "Type", temps );
                        StatisticManager.Instance.StatisticEventMap( StatisticEventImpl.Instance.statisticData[ StatisticEventType.Play_OpenMenu ], dic );
                    }

                }
            }
        }

        /// <summary>
        /// Returns true for null, empty or single-item lists. Otherwise it compares each exact
        /// runtime type with the first, so a subclass counts as different. For example, types A, A,
        /// B give false.
        /// </summary>
        private bool IsAllSameType(List<BaseInstance> items)
        {
            if ( items != null && items.Count >1 )
            {
                var temp = items[0].GetType( );
                for ( int i = 1; i < items.Count; i++ )
                {
                    if ( !temp.Equals( items[i].GetType( ) ) )
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Shows the open button again and closes the menu. Close events are recorded only if the
        /// menu was marked shown, and the flag is then cleared.
        /// </summary>
        void OnCloseMenu( )
        {
            SetToggleActive( true);
            UIManager.Instance.Close( _dlgContenxtMenu );

            if ( _lastIsShow && _tempItem != null && _tempItem.Count > 0 )
            {
                for ( int i = 0; i < _tempItem.Count; i++ )
                {
                    var dic = new Dictionary<string, string>( );
                    Type t = _tempItem[i].GetType( );
                    var temps = t.Name;
                    dic.Add( "Type", temps );
                    StatisticManager.Instance.StatisticEventMap( StatisticEventImpl.Instance.statisticData[ StatisticEventType.Play_CloseMenu ], dic );
                }

            }
            _lastIsShow = false;
        }

        /// <summary>
        /// Handles the context menu exiting by itself: unsubscribes from it and shows the open
        /// button again.
        /// </summary>
        void OnCloseContextMenu( DlgBase dlg)
        {
            if ( dlg != null )
            {
                dlg.onExitAction -= OnCloseContextMenu;
            }
            SetToggleActive( true);

        }

        /// <summary>
        /// Puts the menu at the open button's bottom-left corner (GetWorldCorners index 0),
        /// converts it to screen space with the UI camera, moves it 6 pixels lower and rounds it.
        /// </summary>
        void RefreshContextMenuPosition( DlgNoFocusContextMenu dlgMenu ) 
        {
            Vector3[] corners = new Vector3[ 4 ];
            var rt = _btnOpen.transform as RectTransform;
            rt.GetWorldCorners( corners );
            Vector2 pos = RectTransformUtility.WorldToScreenPoint( CameraManager.UICamera, corners[ 0 ] );
            pos.x =Mathf.RoundToInt( pos.x );
            pos.y =Mathf.RoundToInt( pos.y - 6 );
            ( dlgMenu.transform as RectTransform).anchoredPosition = pos;
        }


        /// <summary>
        /// true shows the open button and hides the close button; false does the reverse.
        /// </summary>
        void SetToggleActive( bool active )
        {
            if ( _btnOpen != null )
            {
                _btnOpen.gameObject.SetActive( active );
            }

            if ( _btnClose != null )
            {
                _btnClose.gameObject.SetActive( !active );
            }
        }
    }

}
