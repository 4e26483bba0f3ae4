/*
 * Drives the call-transfer combo box on the ribbon, listing saved transfer numbers in reverse of
 * the order the settings return them. When the user enters a destination during a call, OnChange
 * trims it, records it in settings, requests the transfer and starts a five-second timer. When the
 * timer fires, it clears the shown text and invalidates the item. Initialize and Deinitialize
 * attach and detach the settings-update and timer handlers, and UpdateTransferNumberList replaces
 * the list whenever settings report new numbers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;

using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Language;

using Timer = System.Timers.Timer;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.CallControlRibbonItems
{
	public class TransferCallComboBoxRibbonItem : AbstractCallControlRibbonItem
	{
		#region Constructor

		/// <summary>
		/// <para>TransferCallComboBoxRibbonItemクラスのインスタンスを初期化する。</para>
		/// </summary>
		/// <param name="ribbonTab">該当のInspectorに対するRibbonTab</param>
		public TransferCallComboBoxRibbonItem(AbstractInspectorRibbonTab ribbonTab)
			:base(ribbonTab, CallControlButtonType.Transfer)
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			this.FeatureName = "Call.Control.Transfer";
			this.Caption = OILanguageController.GetInstance.Call.TransferCall;
			this.comboBoxText = string.Empty;
			// The numbers are copied before Reverse, so the combo box shows them in reverse order
			// and the settings' own list is not reordered.
			this.transferNumberList = new List<string>(WrappedInspector.Manager.ThisAddIn.Controller.SettingsManager.GetTransferNumbers());
			this.transferNumberList.Reverse();
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		#endregion

		#region Method

		/// <summary>
		/// <para>初期化する。</para>
		/// </summary>
		public override void Initialize()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			base.Initialize();
			// Initialize and Deinitialize must be paired, because each adds or removes the same
			// two handlers; a second Initialize without a Deinitialize would attach them twice.
			SettingsManager.TransferNumbersUpdated += UpdateTransferNumberList;
			timerTransferClear.Elapsed += TimerTransferClearElapsed;
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// <para>非初期化する。</para>
		/// </summary>
		public override void Deinitialize()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			base.Deinitialize();
			SettingsManager.TransferNumbersUpdated -= UpdateTransferNumberList;
			timerTransferClear.Elapsed -= TimerTransferClearElapsed;
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		public override int GetComboBoxItemCount()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

			if (this.transferNumberList != null) {
				DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
				return this.transferNumberList.Count;
			} else {
				DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
				return 0;
			}
		}

		public override string GetComboBoxItemLabel(int index)
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

			// An index at or past the end of the list yields an empty label rather than an
			// exception.
			if ((this.transferNumberList != null) && (index < this.transferNumberList.Count)) {
				DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
				return this.transferNumberList[index];
			} else {
				DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
				return string.Empty;
			}
		}

		public override string GetComboBoxText()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
			return this.comboBoxText;
		}

		public override void OnChange(string text)
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

			try {
				// Appending string.Empty turns null text into an empty string so Trim cannot
				// throw; for example, " 1234 " becomes "1234".
				string transferDestination = text + string.Empty;
				transferDestination = transferDestination.Trim();

				// Nothing happens, not even a change to the shown text, unless there is a current
				// call with a CallId and the trimmed destination is not empty.
				if ((this.currentCallControlInfo != null) && 
					!string.IsNullOrEmpty(this.currentCallControlInfo.CallId) &&
					!string.IsNullOrEmpty(transferDestination)) {
					// The text is set first, so if recording the number or the transfer request
					// throws, the error is logged, the timer is not started, and the number stays
					// shown until the next change.
					this.comboBoxText = transferDestination;
					WrappedInspector.Manager.ThisAddIn.Controller.SettingsManager.UpdateTransferNumber(transferDestination);
					WrappedInspector.Manager.ThisAddIn.Controller.CallManager.TransferCall(this.currentCallControlInfo.CallId, transferDestination);
					timerTransferClear.Start();
				}
			} catch (Exception exception) {
				ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
			}

			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// <para>言語更新の実装を行う。</para>
		/// </summary>
		protected override void UpdateLanguage()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

			this.Caption = OILanguageController.GetInstance.Call.TransferCall;

			base.UpdateLanguage();

			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		#endregion

		#region Delegate method

		/// <summary>
		/// <para>転送タイマーのタイムアウト。</para>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TimerTransferClearElapsed(object sender, ElapsedEventArgs e)
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

			// The timer auto-resets by default, so it is stopped here to make the clear happen
			// once per transfer; this handler runs on a timer thread, not the UI thread.
			timerTransferClear.Stop();
			// Clearing the text and then invalidating empties the combo box five seconds after a
			// transfer request.
			this.comboBoxText = string.Empty;
			this.Invalidate();

			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		private void UpdateTransferNumberList(List<string> transferNumbers)
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

			// A null list is ignored and the current numbers are kept; otherwise the new list is
			// copied and reversed the same way as in the constructor.
			if (transferNumbers != null)
			{
				this.transferNumberList = new List<string>(transferNumbers);
				this.transferNumberList.Reverse();
                this.Invalidate();
			}

			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		#endregion

        #region Field

		/// <summary>
		/// <para>転送ComboBoxの入力クリア用のタイマー</para>
		/// </summary>
		private Timer timerTransferClear = new Timer(5000);

        private List<string> transferNumberList;

		private string comboBoxText;

        #endregion
	}
}
