/*
 * Adds a contact button to an Outlook explorer command bar; clicking it opens a contact context
 * menu, built from the current selection, just under the button. CheckEnabled enables the button
 * for a single selected mail or any selected contact and records the kind it found in isMailitem.
 * ButtonClicked uses that flag to choose the mail or contact menu. A one-second timer disables the
 * button while nothing is selected, and explorer SelectionChange triggers a fresh availability
 * check. ConnectEvents dereferences the button, so Initialize must have created it first.
 */
using System;
using System.Reflection;
using System.Timers;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBarItem
{
	public class ContactItem : AbstractExplorerCommandBarItem
	{
		private CommandBarButton button;
		/// <summary>
		/// Set by CheckEnabled and read by ButtonClicked; it keeps its last value when the
		/// selection holds neither a lone mail nor a contact.
		/// </summary>
		private bool isMailitem = false;

		/// <summary>
		/// The initial menu only receives the controller; PopulateContactMenu replaces it with
		/// menus returned by the add-in's ContactMenuManager.
		/// </summary>
		private Lorvolin.CA.OutlookIntegrationCommon.Contact.ContactMenu contactMenu = new Lorvolin.CA.OutlookIntegrationCommon.Contact.ContactMenu();
		/// <summary>
		/// Its Elapsed handler runs on a thread-pool thread, since no synchronizing object is set.
		/// </summary>
		System.Timers.Timer checkSelectionTimer = new System.Timers.Timer();

		public ContactItem(ExplorerCommandBars.AbstractExplorerCommandBar commandBar,bool addSeparator) : base(commandBar)
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			this.AddSeparator = addSeparator;
			this.FeatureName = "Common.Contact";
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		public override void Initialize()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			try
			{
				// The null button check makes a second Initialize a no-op.
				if ((this.button == null) && (this.CommandBar != null) && (this.CommandBar.CommandBar != null))
				{
					this.contactMenu.SetController(this.CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller);

					this.button = (CommandBarButton)this.CommandBar.CommandBar.Controls.Add(MsoControlType.msoControlButton, Lorvolin.CA.OutlookIntegrationCommon.Common.Constant.Missing, Lorvolin.CA.OutlookIntegrationCommon.Common.Constant.Missing, Lorvolin.CA.OutlookIntegrationCommon.Common.Constant.Missing, true);
					this.button.Tag = "CA_exp_Contact";
					this.Tag = this.button.Tag;
					this.Style = MsoButtonStyle.msoButtonAutomatic;
					this.Picture = AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Properties.Resources.contact_bmp);
					this.Mask = AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Properties.Resources.contact_mask_bmp);
					this.BeginGroup = this.AddSeparator;

					base.Initialize();
					// Stopped before being reconfigured and restarted, giving a repeating 1000 ms
					// tick.
					checkSelectionTimer.Stop();
					checkSelectionTimer.AutoReset = true;
					checkSelectionTimer.Interval = 1000;
					checkSelectionTimer.Start();
				}
			}
			catch (System.Exception ex)
			{
				ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
			}
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		public override void Deinitialize()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			if (this.button != null)
			{
				// base.Deinitialize runs only while a button exists, but the timer below is
				// stopped and disposed in every case.
				base.Deinitialize();
				this.button = null;
			}
			checkSelectionTimer.Stop();
			checkSelectionTimer.Dispose();
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		protected override void UpdateLanguage()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			this.Caption = Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Call.Contact;
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// Connects the base events, the button's Click, the selection timer and the explorer's
		/// SelectionChange.
		/// </summary>
		protected override void ConnectEvents()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			base.ConnectEvents();
			this.button.Click += this.ButtonClicked;
			this.checkSelectionTimer.Elapsed += this.CheckSelectionTimer_Elapsed;
			((ExplorerEvents_10_Event)this.CommandBar.WrappedExplorer.Explorer).SelectionChange += this.ExplorerSelectionChanged;
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// Disconnects the item's own handlers and the base events.
		/// </summary>
		protected override void DisconnectEvents()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			this.button.Click -= this.ButtonClicked;
			this.checkSelectionTimer.Elapsed -= this.CheckSelectionTimer_Elapsed;
			((ExplorerEvents_10_Event)this.CommandBar.WrappedExplorer.Explorer).SelectionChange -= this.ExplorerSelectionChanged;
			base.DisconnectEvents();
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		protected override bool CheckEnabled()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			bool enabled = false;
			try
			{
				Selection selection = this.CommandBar.WrappedExplorer.Explorer.Selection;
				if (selection != null)
				{
					// Outlook selections are 1-based. A mail counts only when it is the only
					// selected item, while a contact anywhere in the selection enables the button;
					// the first qualifying item ends the loop. Example: a mail and then a contact
					// selected gives enabled true and isMailitem false.
					for (int i = 1; i <= selection.Count; i++)
					{
						if (selection[i] is MailItem && selection.Count == 1)
						{
							this.isMailitem = true;
							enabled = true;

							//only enable contact button for such a message if it has a valid caller number.
							MailItem _mail = (MailItem)selection[i];
							string _xMailer = Lorvolin.CA.OutlookIntegration2007.Helper.ExtendedMapiHelper.Instance.ReadMessageHeader(_mail, "X-Mailer");
							// Mail whose X-Mailer header contains "NS1000" needs a non-empty
							// Caller-ID header; other single mail enables the button without that
							// check.
							if (!string.IsNullOrEmpty(_xMailer) && _xMailer.Contains("NS1000"))
							{
								string _callerNum = Lorvolin.CA.OutlookIntegration2007.Helper.ExtendedMapiHelper.Instance.ReadMessageHeader(_mail, "Caller-ID");
								if (string.IsNullOrEmpty(_callerNum))
									enabled = false;
							}

							// The mail and selection COM references are released right after use.
							System.Runtime.InteropServices.Marshal.ReleaseComObject(_mail);
							_mail = null;

							break;
						}
						else if (selection[i] is Microsoft.Office.Interop.Outlook.ContactItem)
						{
							this.isMailitem = false;
							enabled = true;

							break;
						}
					}
				}
				System.Runtime.InteropServices.Marshal.ReleaseComObject(selection);
				selection = null;
				DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
				return enabled;

			}
			catch
			{
				// Any COM error returns the value reached so far, which is false if the error came
				// before a match.
				DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
				return enabled;
			}
		}

		private void CheckSelectionTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			try
			{
				Selection selection = this.CommandBar.WrappedExplorer.Explorer.Selection;
				// The timer only disables the button when nothing is selected; this handler never
				// enables it.
				if (selection.Count == 0)
				{
					this.Enabled = false;
				}
				System.Runtime.InteropServices.Marshal.ReleaseComObject(selection);
				selection = null;
			}
			catch (System.Exception ex)
			{
				ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
			}
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		private void ButtonClicked(CommandBarButton ctrl, ref bool CancelDefault)
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			Selection selection = this.CommandBar.WrappedExplorer.Explorer.Selection;
			if (selection != null)
			{
				PopulateContactMenu(selection);
			}
			// The menu opens below the button: Top 100 with Height 22 gives top 122.
			int top = ctrl.Top + ctrl.Height;
			int left = ctrl.Left;

			if (this.isMailitem)
			{
				this.contactMenu.ShowEmailContextMenu(left, top);
			}
			else
			{
				this.contactMenu.ShowContactContextMenu(left, top, true);
			}
			System.Runtime.InteropServices.Marshal.ReleaseComObject(selection);
			selection = null;
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		private void ExplorerSelectionChanged()
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			UpdateAvailability();
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}

		private void PopulateContactMenu(Selection selection)
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
			if (selection != null)
			{
				if (this.IsControlExist())
				{
					// One item goes to PopulateContactMenu; for several, the list is cleared and
					// each is added before the combined menu is fetched; an empty selection leaves
					// the current menu unchanged.
					if (1 == selection.Count)
					{
						// The as cast yields null when the manager returns a different menu type.
						this.contactMenu = this.CommandBar.WrappedExplorer.Manager.ThisAddIn.ContactMenuManager.PopulateContactMenu(selection[1]) as Lorvolin.CA.OutlookIntegrationCommon.Contact.ContactMenu;
					}
					else if (selection.Count > 1)
					{
						this.CommandBar.WrappedExplorer.Manager.ThisAddIn.ContactMenuManager.ClearListItems();
						for (int i = 1; i <= selection.Count; i++)
						{
							this.CommandBar.WrappedExplorer.Manager.ThisAddIn.ContactMenuManager.PopulateContactMenuForContacts(selection[i]);
						}
						this.contactMenu = this.CommandBar.WrappedExplorer.Manager.ThisAddIn.ContactMenuManager.GetContactMenu() as Lorvolin.CA.OutlookIntegrationCommon.Contact.ContactMenu;
					}
				}
			}
			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}
	}
}
