/*
 * Runs a six-minute walk stopwatch and a licence-key screen on one page. A DispatcherTimer ticks
 * every 10 ms, and timertick recomputes elapsed time from starttime; timer_start and timer_stop
 * share starttime and stopspan so that pausing and resuming keep the running total. Seven
 * indicators turn yellow as the remaining time reaches 5, 4, 3, 2 and 1 minutes, 15 seconds and
 * zero, and the timer stops itself at 6:00. At startup the page records the launch time through
 * IN_GENERIC.SETTING. The licence buttons build an order code from RSA keys and the PC id, and a
 * redeemed key extends the stored licence last day.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Linq;
using TSUBOSSIE_NETstandard;
using System.Windows.Navigation;
using GENERIC = TSUBOSSIE_NETstandard.GENERIC;
using WPF_GENERIC = TSUBOSSIE_WPF.WPF_GENERIC;
using LANGUAGE = TSUBOSSIE_NETstandard.GENERIC.STRING.LANGUAGE;
using RSA = TSUBOSSIE_WPF.WPF_GENERIC.STRING.RSA;
using LICENCE = TSUBOSSIE_WPF.WPF_GENERIC.LICENCE;

namespace _６分間Walker_WPF__20190317__
{
    /// <summary>
    /// スクリーン全体
    /// </summary>
    public partial class MainWindow : NavigationWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
    /// <summary>
    /// スクリーンの内容
    /// </summary>
    public partial class MainPage : Page
    {
        /// <summary>
        /// Replaced by every timer_reset. A DispatcherTimer raises Tick on the UI thread, so
        /// timertick can update controls directly.
        /// </summary>
        private DispatcherTimer timerobj;
        /// <summary>
        /// タイマーを開始した時刻
        /// </summary>
        private DateTime starttime;
        /// <summary>
        /// タイマー停止時に保持する経過時間
        /// 再開後は、計測中の経過時間にこの値を足してから表示する
        /// </summary>
        private TimeSpan stopspan;

        public MainPage()
        {
            InitializeComponent();
            // startup and timer_reset use controls created by InitializeComponent, so they must
            // run after it.
            startup();
        }

        /// <summary>画面の初期化時に呼び出される</summary>
        private void startup()
        {
            timer_reset();
            // Because of &&, E_START is called only while the flag is missing, and once the flag
            // is stored it is never written again.
            if (IN_GENERIC.SETTING.containskey("E START|!;lha4e3n;1r") == false && WPF_GENERIC.BOOL.E_START())
            {
                IN_GENERIC.SETTING.add("E START|!;lha4e3n;1r", "E START|!;lha4e3n;1r");
            }
            //全員の起動時間を更新する.しかしsettingが読み取り専用な端末があるかもしれないため、一度tryで囲う。
            try
            {
                // MinValue is kept when no launch time can be read, which makes the elapsed
                // minutes huge, so a first launch always passes the check below.
                System.DateTime oldstart = System.DateTime.MinValue;
                try
                {
                    oldstart = GENERIC.DATETIME.eightnumberTOdatetime(IN_GENERIC.SETTING.item("起動日時|OPWIHyordklnfure", ""));
                }
                catch { }
                try
                {
                    // The threshold is random0to1 times 4900 plus 100 minutes. For example, a draw
                    // of 0.5 calls UWP_induction only if at least 2550 minutes have passed since
                    // the last recorded launch.
                    if ((GENERIC.DOUBLE.random0to1() * 4900 + 100) <=
                        (System.DateTime.Now - oldstart).TotalMinutes)
                    {
                        WPF_GENERIC.VOID.UWP_induction("https://www.microsoft.com/store/productid/YOUR_PRODUCT_ID");
                    }
                }
                catch { }
                // This is saved after the check, so the next launch measures from this one; if
                // writing fails, the outer catch ignores it.
                IN_GENERIC.SETTING.add("起動日時|OPWIHyordklnfure", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            }
            catch { }
            // The licence panels stay hidden until the buy button is pressed.
            CreateOrderCode.Visibility = Visibility.Collapsed;
            InputLicensekey.Visibility = Visibility.Collapsed;
            buy_licensekey.Content = LANGUAGE.ライセンスキー注文().str();
        }
        private void timer_reset()
        {
            // A fresh timer is built on each reset. Reset is enabled only while the timer is
            // stopped, so the previous timer is not running when it is replaced.
            this.timerobj = new System.Windows.Threading.DispatcherTimer();
            this.timerobj.Interval = System.TimeSpan.FromSeconds(0.01);
            this.timerobj.Tick += new System.EventHandler(this.timertick);
            // Both are zeroed so that the next start begins counting from 0:00.00.
            this.starttime = new System.DateTime(0);
            this.stopspan = new System.TimeSpan(0);
            this.reset.IsEnabled = false;
            this.start.IsEnabled = true;
            this.stop.IsEnabled = false;
            this.time.Text = "0:00.00";
            ato5minutes.Background = new SolidColorBrush(Colors.Gray);
            ato4minutes.Background = new SolidColorBrush(Colors.Gray);
            ato3minutes.Background = new SolidColorBrush(Colors.Gray);
            ato2minutes.Background = new SolidColorBrush(Colors.Gray);
            ato1minutes.Background = new SolidColorBrush(Colors.Gray);
            ato15seconds.Background = new SolidColorBrush(Colors.Gray);
            ato0minutes.Background = new SolidColorBrush(Colors.Gray);
        }
        private void timertick(System.Object sender, System.Object e)
        {
            // starttime already has any paused time folded in by timer_start, so this is the total
            // elapsed walking time.
            System.TimeSpan timespan = System.DateTime.Now - this.starttime;
            // The display is m:ss.cc, with hundredths taken from Milliseconds / 10; 125.347
            // seconds shows 2:05.34. Only the Minutes component is used, which is enough because
            // the timer stops at six minutes.
            string text = timespan.Minutes.ToString("0");
            text += ":";
            text += timespan.Seconds.ToString("00");
            text += ".";
            text += (timespan.Milliseconds / 10).ToString("00");
            this.time.Text = text;
            // This is the remaining time. At 1:30 elapsed it is 4.5 minutes, so the 5-minute
            // indicator is yellow and the 4-minute one is still gray. Every branch below sets a
            // colour on each tick.
            TimeSpan lefttimespan = (new TimeSpan(0, 6, 0) - timespan);
            if (lefttimespan.TotalMinutes <= 5)
            {
                ato5minutes.Background = new SolidColorBrush(Colors.Yellow);
            }
            else
            {
                ato5minutes.Background = new SolidColorBrush(Colors.Gray);
            }
            if (lefttimespan.TotalMinutes <= 4)
            {
                ato4minutes.Background = new SolidColorBrush(Colors.Yellow);
            }
            else
            {
                ato4minutes.Background = new SolidColorBrush(Colors.Gray);
            }
            if (lefttimespan.TotalMinutes <= 3)
            {
                ato3minutes.Background = new SolidColorBrush(Colors.Yellow);
            }
            else
            {
                ato3minutes.Background = new SolidColorBrush(Colors.Gray);
            }
            if (lefttimespan.TotalMinutes <= 2)
            {
                ato2minutes.Background = new SolidColorBrush(Colors.Yellow);
            }
            else
            {
                ato2minutes.Background = new SolidColorBrush(Colors.Gray);
            }
            if (lefttimespan.TotalMinutes <= 1)
            {
                ato1minutes.Background = new SolidColorBrush(Colors.Yellow);
            }
            else
            {
                ato1minutes.Background = new SolidColorBrush(Colors.Gray);
            }
            // This indicator compares seconds rather than minutes and lights during the last 15
            // seconds.
            if (lefttimespan.TotalSeconds <= 15)
            {
                ato15seconds.Background = new SolidColorBrush(Colors.Yellow);
            }
            else
            {
                ato15seconds.Background = new SolidColorBrush(Colors.Gray);
            }
            if (lefttimespan.TotalMinutes <= 0)
            {
                this.ato0minutes.Background = new SolidColorBrush(Colors.Yellow);
                // Stopping sets stopspan to at least six minutes. The text is then forced to
                // 6:00.00 because the final tick lands at or past the limit. Pressing start again
                // without reset stops on the next tick.
                timer_stop();
                this.time.Text = "6:00.00";
                return;
            }
            else
            {
                this.ato0minutes.Background = new SolidColorBrush(Colors.Gray);
            }
        }
        private void timer_start()
        {
            this.reset.IsEnabled = false;
            this.start.IsEnabled = false;
            this.stop.IsEnabled = true;
            // Shifting starttime back by stopspan resumes from the paused total: paused at 2:10,
            // starttime becomes 2 minutes 10 seconds before now.
            this.starttime = System.DateTime.Now - this.stopspan;
            this.timerobj.Start();
            return;
        }
        private void timer_stop()
        {
            this.timerobj.Stop();
            // Saves the elapsed time so timer_start can resume from it; only timer_reset clears
            // it.
            this.stopspan = System.DateTime.Now - this.starttime;
            this.reset.IsEnabled = true;
            this.start.IsEnabled = true;
            this.stop.IsEnabled = false;
            return;
        }


        /// <summary>
        /// Follows the same pattern as IN_GENERIC.PCid but under its own key: a GUID is created
        /// once, re-read, and passed to RSA.CreateKey by both licence handlers.
        /// </summary>
        private static string container(bool isreset)
        {
            string val = IN_GENERIC.SETTING.item("コンテナ|Pkup@os3t", "");
            if ((val == null || val.Equals("")) | isreset)
            {
                string random = System.Guid.NewGuid().ToString();
                IN_GENERIC.SETTING.add("コンテナ|Pkup@os3t", random);
                val = IN_GENERIC.SETTING.item("コンテナ|Pkup@os3t", "");
            }
            return val;
        }

        private void start_Click(object sender, RoutedEventArgs e)
        {
            timer_start();
            return;
        }

        private void stop_Click(object sender, RoutedEventArgs e)
        {
            timer_stop();
            return;
        }

        private void reset_Click(object sender, RoutedEventArgs e)
        {
            timer_reset();
            return;
        }

        private void introduction_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                languagestring message;
                System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
                message = new languagestring();
                message.Japanese = "ここでは、「６分間Walker」について説明します。";
                message.ChineseSimplified = "";
                message.ChineseTraditional = "我們將在這裡解釋“6分鐘沃克”。";
                message.English = "I will explain[Walker for 6 minutes] here.";
                message.Spain = "Explicaré este software.";
                list.Add(message.str());

                message = new languagestring();
                message.Japanese = "６分間Walkerでは、「６分間歩行」という種目の成績を測定します。";
                message.ChineseSimplified = "我会在这里解释“沃克6分钟”。";
                message.ChineseTraditional = "在沃克6分鐘後，我測量了“6分鐘步行”事件的表現。";
                message.English = "In This software, measure the performance of the event [walk for 6 minutes]";
                message.Spain = "Este software mide el rendimiento del evento [caminando durante 6 minutos].";
                list.Add(message.str());

                message = new languagestring();
                message.Japanese = "６分間歩行は、文部科学省が作成している「新体力テスト」の種目の一つで、";
                message.ChineseSimplified = "本次活动（步行6分钟）是教育，文化，体育，科技部创建的“新力量测试”活动之一，";
                message.ChineseTraditional = "是教育，文化，體育，科技部開發的“新力量測試”之一，步行6分鐘。";
                message.English = "Walk for 6 minutes is one of the [new strength test] events formulated by the Ministry of Education, Culture, Sports, Science and Technology,";
                message.Spain = "Una caminata de 6 minutos es uno de los eventos del [Nuevo Test de Fuerza] creado por el Ministerio de Educación, Cultura, Deportes, Ciencia y Tecnología de Japón.";
                list.Add(message.str());

                message = new languagestring();
                message.Japanese = "年齢ごとの平均値が文部科学省によって公開されています。";
                message.ChineseSimplified = "“每个年龄段的平均分由教育，文化，体育，科学和技术部出版。";
                message.ChineseTraditional = "年齡平均分由教育，文化，體育，科學和技術部出版。";
                message.English = "Average records (grade) by age are published by the Ministry of Education, Culture, Sports, Science and Technology.";
                message.Spain = "Los registros promedio (grados) por edad son publicados por el Ministerio de Educación, Cultura, Deportes, Ciencia y Tecnología.";
                list.Add(message.str());

                message = new languagestring();
                message.Japanese = "つまり、６分間歩行では、現在の全身持久力が何歳くらいに相当するかを測ることができます。";
                message.ChineseSimplified = "换句话说，步行6分钟，您可以测量您的整体耐力的年龄。";
                message.ChineseTraditional = "換句話說，步行6分鐘可以衡量整體耐力的年齡。";
                message.English = "In other words, you can measure the age of the overall endurance by walking for 6 minutes.";
                message.Spain = "En otras palabras, si caminas durante 6 minutos, puedes medir la edad de tu resistencia general.";
                list.Add(message.str());

                // The five messages, each taken through languagestring.str(), are joined with CRLF
                // into one box.
                MessageBox.Show(String.Join("\r\n", list.ToArray()), "");
            }
            catch (Exception ex)
            {
                // Any failure while building or showing the text is reported here instead of
                // propagating.
                MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        private void Buy_licensekey_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            CreateOrderCode.Visibility = Visibility.Visible;
            InputLicensekey.Visibility = Visibility.Visible;
            // Both calls pass the same stored container value and differ only in the flag.
            // InputLicensekeyClick_Click recomputes the same public key later.
            string opensecretkey = RSA.CreateKey(container(false), true);
            string publickey = RSA.CreateKey(container(false), false);
            string PCid = IN_GENERIC.PCid(false);
            LICENCE.Screen_CreateOrdercode(CreateOrderCode, opensecretkey, publickey, PCid);
            LICENCE.Screen_InputLicensekey(InputLicensekey, InputLicensekeyInput, InputLicensekeyClick);
            // The button is disabled so the panels are set up only once per page.
            buy_licensekey.IsEnabled = false;
        }

        private void InputLicensekeyClick_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                string licensekeyURL_or_licensekey = InputLicensekeyInput.Text.ToString();
                string publickey = RSA.CreateKey(container(false), false);
                string PCid = IN_GENERIC.PCid(false);
                // The entry is converted first, so any exception from LICENCE is shown by the
                // catch before the used-key check and nothing is stored.
                int usedays = LICENCE.licensekeyURL_or_licensekey_TO_usedays(licensekeyURL_or_licensekey, publickey, PCid);
                // Used keys are compared as the exact text entered, whether it was typed as a URL
                // or as a key.
                if (IN_GENERIC.license_usedkeys("").Contains(licensekeyURL_or_licensekey))
                {
                    MessageBox.Show(LANGUAGE.このライセンスキーは既に使用されています().str(),
                        "", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                else
                {
                    // Evaluating the message argument stores the extended last day, and the entry
                    // is recorded as used only afterwards.
                    MessageBox.Show(
                        LANGUAGE.ライセンスキーの有効期限はXまでです(IN_GENERIC.license_lastday(usedays)).str(),
                        "");
                    IN_GENERIC.license_usedkeys(licensekeyURL_or_licensekey);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }
    }
}
