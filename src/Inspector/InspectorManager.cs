/*
 * Keeps track of the wrapped Outlook inspector windows that the add-in decorates, keyed by each
 * wrapper's Guid. OnNewInspector looks at the item a new inspector shows, builds a
 * WrappedInspector only for sent mail or contacts, registers it through Add and then initializes
 * it. Add links the wrapper back to this manager and subscribes to its Closed event, whose handler
 * detaches the wrapper and drops it from the dictionary. The two GetWrappedInspector overloads let
 * other code find the wrapper for an inspector or a contact item, and Deinitialize tears down
 * every wrapper that remains.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Office.Interop.Outlook;

using Lorvolin.CA.OutlookIntegration2007.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using plog = Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.Inspector
{
	public class InspectorManager
	{
		private ThisAddIn thisAddIn = null;
		public ThisAddIn ThisAddIn
		{
			get { return thisAddIn; }
		}

		/// <summary>
		/// Keyed by WrappedInspector.Id, so a wrapper can be found and removed from the Guid that
		/// its Closed event passes back.
		/// </summary>
		private Dictionary<Guid, WrappedInspector> wrappedInspectors = new Dictionary<Guid, WrappedInspector>();

		public InspectorManager( ThisAddIn thisAddIn )
		{
			plog::DebugLog.Instance.Enter( MethodInfo.GetCurrentMethod() );
			this.thisAddIn = thisAddIn;
			plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
		}

		public void Initialize()
		{
			plog::DebugLog.Instance.Enter( MethodInfo.GetCurrentMethod() );
			plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
		}

		public void Deinitialize()
		{
			plog::DebugLog.Instance.Enter( MethodInfo.GetCurrentMethod() );
			foreach ( KeyValuePair<Guid, WrappedInspector> kv in wrappedInspectors )
			{
				kv.Value.Deinitialize();
			}
			wrappedInspectors.Clear();
			// After this the ThisAddIn property returns null.
			thisAddIn = null;
			plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
		}

		public void Add( WrappedInspector wrappedInspector )
		{
			plog::DebugLog.Instance.Enter( MethodInfo.GetCurrentMethod() );
			if ( wrappedInspector != null )
			{
				// Dictionary.Add throws on a duplicate Id, and in that case neither Manager nor
				// the Closed handler is set.
				wrappedInspectors.Add( wrappedInspector.Id, wrappedInspector );
				wrappedInspector.Manager = this;
				wrappedInspector.Closed += new WrappedDelegateEventHandler( OnWrappedInspectorClosed );
				plog::DebugLog.Instance.Info( MethodInfo.GetCurrentMethod(), wrappedInspectors.Count );
			}
			plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
		}

		public void OnNewInspector( Microsoft.Office.Interop.Outlook.Inspector inspector )
		{
			plog::DebugLog.Instance.Enter( MethodInfo.GetCurrentMethod() );
			if ( inspector != null )
			{
				WindowType? windowType = null;

				#region Code to transform an Item into a Wrapped branded Remote Inspector
				object inspectorObject = inspector.CurrentItem;

				// MailItem
				if ( inspectorObject is MailItem )
				{
					MailItem mailItem = inspectorObject as MailItem;
					// Only mail that has already been sent is wrapped, so unsent mail leaves
					// windowType null and gets no wrapper.
					if ( mailItem != null && mailItem.Sent )
					{
						windowType = WindowType.PAST_MAIL;
					}
				}

				// ContactItem
				if ( inspectorObject is ContactItem )
				{
					windowType = WindowType.CONTACTS;
				}

				// A null windowType means the item is neither sent mail nor a contact, so the
				// inspector is left alone.
				if ( windowType != null )
				{
					// Get wrapper instance
					WrappedInspector wrappedInspector = new WrappedInspector( inspector, windowType );

					// Add to dictionary
					if ( wrappedInspector != null )
					{
						Add( wrappedInspector );

						// Initialize all Ribbon and button components
						wrappedInspector.Initialize();
					}
				}

				// Releases the COM wrapper for the item obtained above, whether or not it was
				// wrapped; the wrapper object holds the inspector, not this item reference.
				System.Runtime.InteropServices.Marshal.FinalReleaseComObject( inspectorObject );
				#endregion
			}
			plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
		}

		public WrappedInspector GetWrappedInspector( _Inspector inspector )
		{
			plog::DebugLog.Instance.Enter( MethodInfo.GetCurrentMethod() );
			foreach ( KeyValuePair<Guid, WrappedInspector> kv in wrappedInspectors )
			{
				// Expects a non-null inspector; the first stored wrapper whose inspector shows an
				// equal CurrentItem is returned.
				if ( object.Equals( kv.Value.Inspector.CurrentItem, inspector.CurrentItem ) )
				{
					plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
					return kv.Value;
				}
			}
			plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
			return null;
		}

		public WrappedInspector GetWrappedInspector( _ContactItem contactItem )
		{
			plog::DebugLog.Instance.Enter( MethodInfo.GetCurrentMethod() );
			foreach ( KeyValuePair<Guid, WrappedInspector> kv in wrappedInspectors )
			{
				_ContactItem inspectorContactItem = kv.Value.Inspector.CurrentItem as _ContactItem;
				if ( inspectorContactItem != null )
				{
					// Two contacts match when both EntryIDs are non-empty and equal ignoring case,
					// or when they are the same item. The second check finds a new unsaved contact
					// with an empty EntryID; unsaved items all share one placeholder CreationTime.
					if ( ( ( !string.IsNullOrEmpty( inspectorContactItem.EntryID ) && !string.IsNullOrEmpty( contactItem.EntryID ) ) &&
					       string.Compare( inspectorContactItem.EntryID, contactItem.EntryID, StringComparison.OrdinalIgnoreCase ) == 0 ) ||
					     object.Equals( inspectorContactItem, contactItem ) )
					{
						plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
						return kv.Value;
					}
				}
			}
			plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
			return null;
		}

		/// <summary>
		/// Runs when a wrapper raises Closed; the ContainsKey guard makes a second Closed for the
		/// same id do nothing, and errors are logged, not rethrown.
		/// </summary>
		protected void OnWrappedInspectorClosed( Guid id )
		{
			plog::DebugLog.Instance.Enter( MethodInfo.GetCurrentMethod() );
			try
			{
				if ( wrappedInspectors != null && wrappedInspectors.ContainsKey( id ) )
				{
					wrappedInspectors[ id ].ResetManager();
					Remove( id );
				}
			}
			catch ( Exception e )
			{
				plog::ErrorLog.Instance.Error( MethodInfo.GetCurrentMethod(), e.Message, e );
			}
			plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
		}

		private void Remove( Guid id )
		{
			plog::DebugLog.Instance.Enter( MethodInfo.GetCurrentMethod() );
			// Must run before the dictionary removal because it looks the wrapper up by id; a new
			// delegate for the same target and method equals the one added in Add, so it removes
			// that subscription.
			wrappedInspectors[ id ].Closed -= new WrappedDelegateEventHandler( OnWrappedInspectorClosed );
			wrappedInspectors.Remove( id );
			plog::DebugLog.Instance.Info( MethodInfo.GetCurrentMethod(), wrappedInspectors.Count );
			plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
		}
	}
}
