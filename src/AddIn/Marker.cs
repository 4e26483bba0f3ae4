using System;
using System.Runtime.InteropServices;
using Microsoft.Office;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.AddIn
{
    /// <summary>
    /// Tags an Outlook explorer or inspector window by adding a hidden command bar with a composed
    /// name, then recognises that window later by finding the same bar. One instance keeps a
    /// reference to at most one bar.
    /// </summary>
    public class Marker
    {
        /// <summary>
        /// Holds the bar added by the last successful SetMarker. Null means unmarked, and IsMarked
        /// depends only on this field.
        /// </summary>
        private CommandBar commandBar = null; 
        /// <summary>
        /// Prefix of every bar name. With marker "abc" the bar is named "CA MarkerText
        /// CommandBar:abc", and HasMarker rebuilds that same string to compare.
        /// </summary>
        private string name = "CA MarkerText CommandBar:";
        /// <summary>
        /// Id of the added bar, kept so HasMarker can tell it apart from any other bar with the
        /// same name. It is 0 when unmarked.
        /// </summary>
        private int id = 0;
        private string markerText;

        /// <summary>
        /// A null window or a null or empty marker leaves all state exactly as it was.
        /// </summary>
        public void SetMarker(Microsoft.Office.Interop.Outlook._Explorer explorer, string marker)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            if ((null != explorer) &&
                (!string.IsNullOrEmpty(marker)))
            {
                this.markerText = marker;

                // The arguments give top position, not a menu bar, and temporary, so Office
                // discards the bar when the application closes instead of keeping it.
                this.commandBar = explorer.CommandBars.Add(name + marker, MsoBarPosition.msoBarTop, false, true);
                this.id = this.commandBar.Id;
                // Hidden so the marker never appears in the window's UI; it acts purely as a
                // lookup key.
                this.commandBar.Visible = false;
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Same steps as the explorer overload, applied to an inspector window's command bars.
        /// </summary>
        public void SetMarker(Microsoft.Office.Interop.Outlook._Inspector inspector, string marker)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            if ((null != inspector) &&
                (!string.IsNullOrEmpty(marker)))
            {
                this.markerText = marker;

                this.commandBar = inspector.CommandBars.Add(name + marker, MsoBarPosition.msoBarTop, false, true);
                this.id = this.commandBar.Id;
                this.commandBar.Visible = false;
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Does nothing when no bar is stored.
        /// </summary>
        public void RemoveMarker()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            if (this.IsMarked)
            {
                // Delete must run before ReleaseComObject, because the released wrapper can no
                // longer be used to reach the bar.
                this.commandBar.Delete();
                Marshal.ReleaseComObject(this.commandBar);
                // Clearing the field makes IsMarked false, so later HasMarker calls return false
                // without scanning.
                this.commandBar = null;

                this.markerText = "";
                this.id = 0;
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Scans the explorer's bars for one whose name and id both match the stored values. It
        /// returns false for a null explorer, an unmarked instance, no match, or any exception
        /// during the scan, which is logged.
        /// </summary>
        public bool HasMarker(_Explorer explorer)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            CommandBar commandBarObject;

            if (null == explorer || !this.IsMarked)
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return false;
            }

            try
            {
                foreach (object commandBar in explorer.CommandBars)
                {
                    commandBarObject = commandBar as CommandBar;
                    // Both name and Id must match, so a bar with the same name but another Id does
                    // not count.
                    if (commandBarObject.Name == (this.name + this.markerText) && commandBarObject.Id == this.id)
                    {
                        DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                        return true;
                    }
                }
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return false;
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Inspector counterpart of the explorer check, with the same rules and results.
        /// </summary>
        public bool HasMarker(_Inspector inspector)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            CommandBar commandBarObject;

            if (null == inspector || !this.IsMarked)
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return false;
            }
            try
            {
                foreach (object commandBar in inspector.CommandBars)
                {
                    commandBarObject = commandBar as CommandBar;
                    if (commandBarObject.Name == (this.name + this.markerText) && commandBarObject.Id == this.id)
                    {
                        DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                        return true;
                    }
                }
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return false;
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// True whenever a bar reference is held, whether or not the bar still exists in its
        /// window.
        /// </summary>
        private bool IsMarked
        {
            get { return (null != this.commandBar); }
        }
    }
}
