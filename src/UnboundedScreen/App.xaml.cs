/*
 * Swaps in a language resource dictionary at startup, choosing Chinese when the system's
 * two-letter language is "zh" and English otherwise, and then starts App Center analytics and
 * crash reporting. On exit it stops the scrcpy process and then disconnects ADB.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using UnboundedScreen.Script;
using System.Globalization;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace UnboundedScreen
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("应用关闭");
            // The scrcpy process is stopped before the ADB connection it relies on is dropped.
            ScrcpyManager.Instance.ScrcpyStop();
            AdbManager.DisConnect();
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);


            #region 首先复制原有的资源文件
            // The merged dictionaries are copied into a list so that they can be edited by index
            // and then added back in order.
            var myResourceDictionarys = new List<ResourceDictionary>();
            foreach (var md in Application.Current.Resources.MergedDictionaries)//这个资源集合只会包含通过App.xaml 导入的资源文件
            {
                myResourceDictionarys.Add(md);
            }
            #endregion
            //根据当前系统语言选择使用的语言资源文件
            string LanguagePath = string.Format("Language\\StringResource.{0}.xaml", "en");
            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "zh")
            {
                LanguagePath = string.Format("Language\\StringResource.{0}.xaml", "zh");
            }

            ResourceDictionary languageDictionary = new ResourceDictionary();
            languageDictionary.Source = new Uri(LanguagePath, UriKind.Relative);
            // The language dictionary takes slot 0 and slot 1 is removed, so App.xaml must merge
            // at least two dictionaries. For example, [A, B, C] becomes [Lang, C].
            myResourceDictionarys[0] = languageDictionary;
            myResourceDictionarys.RemoveAt(1);
            // The collection is cleared and refilled so that WPF reloads the resources in the new
            // order.
            Application.Current.Resources.MergedDictionaries.Clear();
            foreach(var md in myResourceDictionarys)
            {
                Application.Current.Resources.MergedDictionaries.Add(md);
            }

            // App Center reports both analytics events and crashes.
            AppCenter.Start("<APP_CENTER_APP_SECRET>",
                   typeof(Analytics), typeof(Crashes));

        }
    }
}
