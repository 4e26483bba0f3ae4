/*
 * Builds the explorer toolbar and fills it with nine items in this order: dial, answer, hang up,
 * call history, park/retrieve, call control, contact, presence setting and presence. Only the
 * presence setting item passes true for its separator, which starts a new group before the
 * presence items. UpdateLanguage sets the caption from the language controller.
 */
using System.Reflection;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Features.Call;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars
{
    internal class ExplorerCommandBar : AbstractExplorerCommandBar
	{
		internal ExplorerCommandBar(Explorer.WrappedExplorer wrappedExplorer) : base(wrappedExplorer)
		{
			DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

			// The Name is fixed, while the visible Caption is set per language in UpdateLanguage.
			this.Name = "Lorvolin PBX";

			this.CommandBarItems.Add(new ExplorerCommandBarItem.DialItem(this, false));
			this.CommandBarItems.Add(new ExplorerCommandBarItem.AnswerItem(this, false));
			this.CommandBarItems.Add(new ExplorerCommandBarItem.HangUpItem(this, false));
			this.CommandBarItems.Add(new ExplorerCommandBarItem.CallHistoryItem(this, false));
			this.CommandBarItems.Add(new ExplorerCommandBarItem.ParkRetrieveItem(this, false));
			this.CommandBarItems.Add(new ExplorerCommandBarItem.CallControlItem(this, false));
			this.CommandBarItems.Add(new ExplorerCommandBarItem.ContactItem(this, false));
			this.CommandBarItems.Add(new ExplorerCommandBarItem.PresenceSettingItem(this, true));
			this.CommandBarItems.Add(new ExplorerCommandBarItem.PresenceItem(this, false));

			DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
		}
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.Caption = Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Common.LorvolinPBX;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
