/*
 * Routes Office ribbon callbacks for one inspector window to per-control item objects. Subclasses
 * register items in a dictionary keyed by string; each public callback reads the calling control's
 * Tag, looks the item up through GetCallControlRibbonItem and forwards the call, returning a
 * default when the control is null or the tag is unknown. Initialize runs each item's Initialize
 * and then ConnectEvent, while Deinitialize runs each item's Deinitialize and then
 * DisconnectEvent. Invalidate moves onto the UI thread before asking the ribbon to refresh, which
 * makes the ribbon query these callbacks again.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;
using Lorvolin.CA.OutlookIntegration2007.Inspector;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems;
using Lorvolin.LoggerIF;
using stdole;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab
{
	/// <summary>
	/// インスペクタ領域でのリボンタブスーパークラス
	/// </summary>
	public abstract class AbstractInspectorRibbonTab
	{
		/// <summary>
		/// タブ名
		/// </summary>
		protected string Name { get; set; }
		/// <summary>
		/// エレメント集合 
		/// </summary>
		protected Dictionary<string, AbstractInspectorRibbonItem> RibbonItemCollection
		{
			// Returns the live private dictionary, so subclasses add items directly and each key
			// must equal the Tag set on the matching ribbon control or callbacks for it fall
			// through to defaults.
			get { return this.ribbonItemCollection; }
		}
		/// <summary>
		/// リボンオブジェクト
		/// </summary>
		public IRibbonUI Ribbon
		{
			// Read by Invalidate at call time, so a ribbon swapped in later through
			// SetRibbonInstance is the one refreshed.
			get;
			set;
		}
		/// <summary>
		/// インスペクタ
		/// </summary>
		public WrappedInspector WrappedInspector
		{
			// Invalidate reaches the UI thread accessor through this inspector's manager chain, so
			// it must be set before Invalidate is called.
			get;
			set;
		}
		/// <summary>
		/// エレメント集合
		/// </summary>
		private Dictionary<string, AbstractInspectorRibbonItem> ribbonItemCollection = new Dictionary<string, AbstractInspectorRibbonItem>();
 
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="wrappedInspector">インスペクタ</param>
		/// <param name="ribbon">リボンオブジェクト</param>
		protected AbstractInspectorRibbonTab(WrappedInspector wrappedInspector, IRibbonUI ribbon)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			this.WrappedInspector = wrappedInspector;
			this.Ribbon = ribbon;

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}
		/// <summary>
		/// リボンオブジェクトを再設定する
		/// </summary>
		/// <param name="ribbonUI">リボンオブジェクト</param>
		public void SetRibbonInstance(IRibbonUI ribbonUI)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			// Replaces the ribbon given to the constructor; items and their tags are left
			// untouched.
			this.Ribbon = ribbonUI;

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}
		/// <summary>
		/// 初期化
		/// </summary>
		public virtual void Initialize()
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Items are initialized in dictionary enumeration order, so no item should rely on
                // another having been initialized first.
                foreach (AbstractInspectorRibbonItem item in this.ribbonItemCollection.Values)
                {
                    item.Initialize();
                }

                // Runs only after every item initialized without throwing, letting subclass event
                // handlers assume the items are ready.
                this.ConnectEvent();
            }
            catch (Exception ex)
            {
                // Any exception from an item or ConnectEvent is logged and swallowed, so the
                // remaining items and ConnectEvent are skipped and the caller is not told.
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}
		/// <summary>
		/// 解放
		/// </summary>
		public virtual void Deinitialize()
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			// Unlike Initialize there is no catch here, so an exception from an item propagates
			// and DisconnectEvent is not reached.
			foreach (AbstractInspectorRibbonItem item in this.ribbonItemCollection.Values)
			{
				item.Deinitialize();
			}

			this.DisconnectEvent();

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}
		/// <summary>
		/// イベントへ接続する
		/// </summary>
		protected virtual void ConnectEvent()
		{
			// Empty hook; subclasses override it to attach handlers, and it is called once per
			// Initialize.
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}
		/// <summary>
		/// イベントから切断する
		/// </summary>
		protected virtual void DisconnectEvent()
		{
			// Empty hook paired with ConnectEvent; overrides should detach whatever the
			// ConnectEvent override attached.
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}
		#region Ribbon Virtual Method
		/// <summary>
		/// Ribbon図取得コールバック
		/// </summary>
		/// <param name="control">IRibbonControl</param>
		/// <returns>図オブジェクト</returns>
		public virtual IPictureDisp GetImage(IRibbonControl control)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			if (control != null)
			{
				// Every callback below resolves its item the same way, by the control's Tag string
				// rather than its Id.
				var ribbonItem = this.GetCallControlRibbonItem(control.Tag);
				if (ribbonItem != null)
				{
					DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
					return ribbonItem.GetImage();
				}
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
			// A null image is returned when the control is null or no item is registered under its
			// tag.
			return null;
		}
		/// <summary>
		/// Ribbonアクションコールバック
		/// </summary>
		/// <param name="control">IRibbonControl</param>
		public void OnAction(IRibbonControl control)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			if (control != null)
			{
				var ribbonItem = this.GetCallControlRibbonItem(control.Tag);
				if (ribbonItem != null)
				{
					// An unknown tag makes the click a silent no-op.
					ribbonItem.OnAction();
				}
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}
		/// <summary>
		/// ComboBox 項目数取得コールバック
		/// </summary>
		/// <param name="control">IRibbonControl</param>
		/// <returns>コンボ数</returns>
		public int GetComboBoxItemCount(IRibbonControl control)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			// Defaults to zero, so an unregistered combo box shows no entries.
			int count = 0;

			if (control != null)
			{
				var ribbonItem = this.GetCallControlRibbonItem(control.Tag);

				if (ribbonItem != null)
				{
					count = ribbonItem.GetComboBoxItemCount();
				}
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
			return count;
		}
		/// <summary>
		/// ComboBox Item文字列取得コールバック
		/// </summary>
		/// <param name="control">IRibbonControl</param>
		/// <param name="index">列Index</param>
		/// <returns>コンボ文字列</returns>
		public string GetComboBoxItemLabel(IRibbonControl control, int index)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			string label = string.Empty;

			if (control != null)
			{
				var ribbonItem = this.GetCallControlRibbonItem(control.Tag);

				if (ribbonItem != null)
				{
					// The index is passed through unchecked; range handling is left to the item.
					label = ribbonItem.GetComboBoxItemLabel(index);
				}
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
			return label;
		}
		/// <summary>
		/// ComboBox初期表示文字列取得コールバック
		/// </summary>
		/// <param name="control">IRibbonControl</param>
		/// <returns>コンボ文字列</returns>
		public string GetComboBoxText(IRibbonControl control)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			string text = string.Empty;

			if (control != null)
			{
				var ribbonItem = this.GetCallControlRibbonItem(control.Tag);

				if (ribbonItem != null)
				{
					// An empty string is shown when no item matches.
					text = ribbonItem.GetComboBoxText();
				}
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
			return text;
		}
		/// <summary>
		/// ComboBoxコールバック
		/// </summary>
		/// <param name="control">IRibbonControl</param>
		/// <param name="text">文字列</param>
		public void OnChange(IRibbonControl control, string text)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			if (control != null)
			{
				var ribbonItem = this.GetCallControlRibbonItem(control.Tag);
				if (ribbonItem != null)
				{
					// The typed or selected text goes to the item unchanged, including null or
					// empty text.
					ribbonItem.OnChange(text);
				}
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}
		/// <summary>
		/// 文字列取得コールバック
		/// </summary>
		/// <param name="control">IRibbonControl</param>
		/// <returns>文字列</returns>
		public virtual string GetLabel(IRibbonControl control)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			string label = string.Empty;

			if (control != null)
			{
				var ribbonItem = this.GetCallControlRibbonItem(control.Tag);

				if (ribbonItem != null)
				{
					label = ribbonItem.GetLabel();
				}
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
			return label;
		}
		/// <summary>
		/// 可視取得コールバック
		/// </summary>
		/// <param name="control">IRibbonControl</param>
		/// <returns>可視</returns>
		public virtual bool GetVisible(IRibbonControl control)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			// Defaults to false, so a control whose Tag is missing from the dictionary is hidden;
			// for example Tag "A" with no key "A" yields GetVisible false.
			bool visible = false;

			if (control != null)
			{
				var ribbonItem = this.GetCallControlRibbonItem(control.Tag);

				if (ribbonItem != null)
				{
					visible = ribbonItem.GetVisible();
				}
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
			return visible;
		}
		/// <summary>
		/// 有効取得コールバック
		/// </summary>
		/// <param name="control">IRibbonControl</param>
		/// <returns>有効</returns>
		public virtual bool GetEnabled(IRibbonControl control)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // Likewise defaults to disabled when no item matches the tag.
            bool enabled = false;

            if (control != null)
			{
                var ribbonItem = this.GetCallControlRibbonItem(control.Tag);

				if (ribbonItem != null)
				{
                    // Note the item method is GetEnable, not GetEnabled.
                    enabled = ribbonItem.GetEnable();
				}
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return enabled;
		}
		/// <summary>
		/// コンテンツ取得コールバック
		/// </summary>
		/// <param name="control">IRibbonControl</param>
		/// <returns>コンテンツ文字列</returns>
		public virtual string GetContent(IRibbonControl control)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			if (control != null)
			{
				var ribbonItem = this.GetCallControlRibbonItem(control.Tag);

				if (ribbonItem != null)
				{
					DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
					// Exit is logged before returning the item's content because the return
					// expression ends the method.
					return ribbonItem.GetContent();
				}
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
			return string.Empty;
		}
		/// <summary>
		/// このオブジェクトの保持する情報が更新された場合に呼び出して下さい
		/// </summary>
		protected void Invalidate()
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
			try
			{
				// Ribbon invalidation must run on the UI thread; from another thread the call is
				// posted asynchronously and this invocation returns at once.
				if ( this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired )
				{
					this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
					{
						// The posted delegate re-enters Invalidate on the UI thread, where
						// InvokeRequired is false, so the refresh happens there and it does not
						// post again.
						this.Invalidate();
					}));
					// Leaves without the Exit log for this call; the posted call writes its own
					// Enter and Exit.
					return;
				}

				// Skips the refresh when no ribbon has been supplied yet.
				if ( this.Ribbon != null )
				{
					// Marks every control of this ribbon stale, so Office calls the Get callbacks
					// above again and the items supply fresh values.
					this.Ribbon.Invalidate();
				}

			}
			catch ( Exception ex )
			{
				// Failures such as a missing inspector or manager are logged and not rethrown.
				ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}
		#endregion

		/// <summary>
		/// コールバックからのコントロールに対応するRibbonItemを取得する
		/// </summary>
		/// <param name="tag">タグ文字列</param>
		/// <returns>AbstractInspectorRibbonItem</returns>
		private AbstractInspectorRibbonItem GetCallControlRibbonItem(string tag)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

			// A null or empty tag skips the lookup, and ContainsKey avoids the exception the
			// indexer would throw on a missing key.
			if (!string.IsNullOrEmpty(tag) && this.RibbonItemCollection.ContainsKey(tag))
			{
				DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
				return this.RibbonItemCollection[tag];
			}

			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

			// Null tells each callback to use its default result.
			return null;
		}
	}
}
