/*
 * Finds a mail's attachments by file extension and either classifies the mail or saves the
 * matching files to disk. GetMessageType counts only attachment names for .wav files and for .tiff
 * or .tif files, and maps a small set of count pairs to a message type. GetAttachedSoundPath and
 * GetAttachedFaxPath instead write each matching attachment into the internet cache folder and
 * return FileInfo entries for the saved copies. All of these paths use IsMatchFileType for the
 * extension test, and any argument that is not a MailItem gives an empty result.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

using Microsoft.Office.Interop.Outlook;

using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;

using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.AddIn
{
    /// <summary>
    /// <para>メールの添付ファイル処理を行うためのメソッドを提供する。</para>
    /// </summary>
    public class AttachmentManager : IAttachmentManager
    {
        #region Constant

        /// <summary>
        /// 音声ファイルの拡張子
        /// </summary>
        private const string WAV_FILE = ".wav";

        /// <summary>
        /// FAX ファイルの拡張子
        /// </summary>
        private const string TIFF_FILE = ".tiff";

        /// <summary>
        /// FAX ファイルの拡張子
        /// </summary>
        private const string TIF_FILE = ".tif";
        #endregion

        #region Method

        /// <summary>
        /// <para>メールから、WAV形式の添付ファイル一覧を取得する。</para>
        /// </summary>
        /// <param name="mailItem">添付ファイル情報を含む操作対象のメール</param>
        /// <returns></returns>
        public List<FileInfo> GetAttachedSoundPath(object mailItem)
        {
            // Saves every attachment whose name ends in .wav, in any letter case, and returns the
            // saved copies; an argument that is not a MailItem gives an empty list.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return GetSpecificAttachedFilePath(mailItem, WAV_FILE);
        }

        /// <summary>
        /// <para>メールから、FAX形式の添付ファイル一覧を取得する。</para>
        /// </summary>
        /// <param name="mailItem">添付ファイル情報を含む操作対象のメール</param>
        /// <returns></returns>
        public List<FileInfo> GetAttachedFaxPath(object mailItem)
        {
            // Both .tiff and .tif are passed, so either ending qualifies, and each attachment is
            // still saved at most once because the extension test stops at the first matching
            // type.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return GetSpecificAttachedFilePath(mailItem, TIFF_FILE, TIF_FILE);
        }

        /// <summary>
        /// <para>メールの添付ファイルから、メッセージ種別を取得する。</para>
        /// </summary>
        /// <param name="mailItem">添付ファイル情報を含む操作対象のメール</param>
        /// <returns></returns>
        public MessageType GetMessageType(object mailItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            //ファイルタイプから、メッセージ種別を認定し、
            MessageType type = MessageType.Invalid;
            // Only names are read here, so classifying a mail writes no files to disk.
            List<string> soundList = GetSpecificAttachedFileName(mailItem, WAV_FILE);
            List<string> faxList = GetSpecificAttachedFileName(mailItem, TIFF_FILE, TIF_FILE);

            // Exactly four count pairs are recognised; for example, one .tif plus one .wav gives
            // FaxWithSound, while two faxes, a fax with two sounds, or no matching attachment at
            // all leave the result Invalid.
            if ((faxList != null) && (soundList != null))
            {
                if ((faxList.Count == 1) && (soundList.Count == 0))
                {
                    type = MessageType.Fax;
                }
                else if ((faxList.Count == 1) && (soundList.Count == 1))
                {
                    type = MessageType.FaxWithSound;
                }
                else if ((faxList.Count == 0) && (soundList.Count == 1))
                {
                    type = MessageType.Sound;
                }
                else if ((faxList.Count == 0) && (soundList.Count == 2))
                {
                    type = MessageType.DoubleSound;
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return type;
        }

        /// <summary>
        /// <para>メールから、指定された拡張子をもつ添付ファイルのファイル名のリストを取得する。</para>
        /// </summary>
        /// <param name="mailItem">添付ファイル情報を含む操作対象のメール</param>
        /// <returns></returns>
        private static List<string> GetSpecificAttachedFileName(object mailItem, params string[] fileTypeList)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Names are returned as each attachment reports them, with letter case and duplicates
            // kept, so two attachments called a.wav count as two sounds.
            List<string> fileList = new List<string>();

            MailItem mail = mailItem as MailItem;
            if (mail != null)
            {
                foreach (Attachment attachment in mail.Attachments)
                {
                    // Null attachments and empty names are skipped before the extension test is
                    // run.
                    if ((attachment != null) && !string.IsNullOrEmpty(attachment.FileName) && IsMatchFileType(attachment.FileName, fileTypeList))
                    {
                        fileList.Add(attachment.FileName);
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return fileList;
        }

        /// <summary>
        /// <para>メールから、指定された拡張子をもつ添付ファイルを取得し、そのファイルパスのリストを取得する。</para>
        /// </summary>
        /// <param name="mailItem">添付ファイル情報を含む操作対象のメール</param>
        /// <returns></returns>
        private static List<FileInfo> GetSpecificAttachedFilePath(object mailItem, params string[] fileTypeList)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Entries describe the copies written to disk, not the attachments themselves; the
            // list grows only for attachments whose save step and FileInfo step both succeed.
            List<FileInfo> fileList = new List<FileInfo>();

            MailItem mail = mailItem as MailItem;
            if (mail != null)
            {
                foreach (Attachment attachment in mail.Attachments)
                {
                    if ((attachment != null) && !string.IsNullOrEmpty(attachment.FileName) && IsMatchFileType(attachment.FileName, fileTypeList))
                    {
                        // 添付ファイルを、Windowsの一時ファイル置き場に格納する
                        string path = null;
                        try
                        {
                            // GetFileName drops any directory part of the attachment name, so the
                            // file is written directly into the internet cache folder. A later
                            // attachment with the name of one already saved goes into a subfolder
                            // named by its place in the list, so it keeps its name but not the path.
                            string folder = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
                            string name = Path.GetFileName(attachment.FileName);
                            // For example, with two attachments both called voice.wav, the first
                            // is written to the cache folder as voice.wav; when the second arrives
                            // the list holds one entry, so it goes into a subfolder named 1. The
                            // name comparison ignores letter case.
                            if (fileList.Exists(saved => string.Equals(saved.Name, name, StringComparison.OrdinalIgnoreCase)))
                            {
                                // CreateDirectory does not fail when the folder already exists, so
                                // a subfolder left by an earlier save with the same count can be
                                // used again.
                                folder = Directory.CreateDirectory(Path.Combine(folder, fileList.Count.ToString())).FullName;
                            }
                            string savePath = Path.Combine(folder, name);
                            attachment.SaveAsFile(savePath);
                            path = savePath;
                        }
                        catch (FileLoadException exception)
                        {
                            // A FileLoadException is logged at Fatal level and any other failure
                            // at Error level; neither stops the loop, so the remaining attachments
                            // are still processed.
                            ErrorLog.Instance.Fatal(MethodBase.GetCurrentMethod(), exception.Message, exception);
                        }
                        catch (Exception exception)
                        {
                            ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
                        }

                        // 格納した添付ファイルをFileInfoの形式でリストに格納する
                        try
                        {
                            // If building the path or saving the file failed, path is still null,
                            // so the FileInfo constructor throws. That error is logged and the
                            // attachment is left out of the list.
                            FileInfo file = new FileInfo(path);
                            fileList.Add(file);
                        }
                        catch (Exception exception)
                        {
                            ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
                        }
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return fileList;
        }

        /// <summary>
        /// <para>拡張子が指定されたファイルタイプと一致するか判定する。</para>
        /// </summary>
        /// <param name="fileName">判定する対象のファイル</param>
        /// <param name="fileTypeList">指定されたファイルタイプ</param>
        /// <returns></returns>
        private static bool IsMatchFileType(string fileName, params string[] fileTypeList)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            bool isMatch = false;
            // A null or empty name, or a null type list, gives false; an empty type list also
            // gives false because the loop never runs.
            if (!string.IsNullOrEmpty(fileName) && (fileTypeList != null))
            {
                foreach (string fileType in fileTypeList)
                {
                    // The test is a case-insensitive ordinal suffix match, so FAX.TIF matches .tif
                    // but fax.tif.txt does not.
                    if (fileName.EndsWith(fileType, StringComparison.OrdinalIgnoreCase))
                    {
                        isMatch = true;
                        break;
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return isMatch;
        }

        #endregion
    }
}
