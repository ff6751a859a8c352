/*
 * Runs the main window of a desktop client that signs in with a chosen X.509 certificate, learns
 * the user's rights from a web API, and then lets the user view a quarterly risk report or add,
 * edit and delete single risk events. Every call builds an HttpWebRequest to the base address in
 * the api app setting and attaches the shared certificate collection. It sends or receives JSON
 * through Newtonsoft.Json and turns a null reply, State 0 or an exception into one message box.
 * menuAuth_Click must run first: it fills the certificates, the rights flags, the classifier _voc
 * and the combo lists that the report, add and edit handlers read. Each add, edit or delete menu
 * handler sets _mode before calling Clear, and the tool buttons then act on the tab that handler
 * selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;

using Valdeto.Selrazo.Models;
using Valdeto.Selrazo.Models.Api;
using Valdeto.Selrazo.Models.Enums;
using Valdeto.Selrazo.Utilites;

namespace Valdeto.Selrazo
{
    public partial class MainWindow: Window
    {
        #region Поля

        /// <summary>
        /// Сертификат
        /// </summary>
        public System.Security.Cryptography.X509Certificates.X509Certificate2 _x509;

        /// <summary>
        /// Может видеть Риски
        /// </summary>
        public bool _isRiskView = false;

        /// <summary>
        /// Может добавлять Риски
        /// </summary>
        public bool _isRiskAdd = false;

        /// <summary>
        /// Может редактировать Риски
        /// </summary>
        public bool _isRiskEdit = false;

        /// <summary>
        /// Может удалять Риски
        /// </summary>
        public bool _isRiskDelete = false;

        /// <summary>
        /// Текущий режим
        /// </summary>
        public codeMode _mode = codeMode.None;

        /// <summary>
        /// Весь классификатор
        /// </summary>
        public VocRiskGetResponse _voc;

        /// <summary>
        /// Сформированный справочник классификатор для отображения в комбо
        /// </summary>
        public List<Combo> _listVocRisk = new List<Combo>();

        /// <summary>
        /// Квартелы
        /// </summary>
        public List<Combo> _listQuarter = new List<Combo>();

        /// <summary>
        /// Года
        /// </summary>
        public List<Combo> _listYear = new List<Combo>();

        /// <summary>
        /// Сформированный справочник для отображения в таблице отчета
        /// </summary>
        public List<ModelRiskCountStat> _listRisk = new List<ModelRiskCountStat>();

        private string _api = string.Empty;

        /// <summary>
        /// Сертификаты для запросов к сервису
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();

        /// <summary>
        /// Перечень действий
        /// </summary>
        public enum codeMode
        {
            /// <summary>
            /// Starting value until a menu handler picks a tab; Clear treats only Edit specially,
            /// so the other values only record which tab was last chosen.
            /// </summary>
            None,
            View,
            Add,
            Edit,
            Delete
        }
        #endregion

        #region Конструктор
        public MainWindow()
        {
            // Must run before any named control is touched, since InitializeComponent creates the
            // XAML elements that the handlers below refer to.
            InitializeComponent();

            // The tab area and every tool button start hidden. They stay hidden until sign-in
            // reveals the toolbar and a menu handler chooses a tab and the buttons that belong to
            // it.
            tabMain.Visibility = Visibility.Hidden;

            toolMain.Visibility = Visibility.Hidden;
            toolView.Visibility = Visibility.Hidden;
            toolAdd.Visibility = Visibility.Hidden;
            toolEditSearch.Visibility = Visibility.Hidden;
            toolEdit.Visibility = Visibility.Hidden;
            toolDelete.Visibility = Visibility.Hidden;
            toolClear.Visibility = Visibility.Hidden;

            // Keeps the base address from the api app setting; AppSettings yields null when the
            // key is missing from the configuration file.
            _api = ConfigurationManager.AppSettings["api"];
        }

        #endregion

        #region Перечень событий формы
        /// <summary>
        /// Загрузка формы
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Hides all report group boxes, so the report area is empty before the first
            // successful toolView_Click. menuRisk_Click and toolView_Click repeat this same list
            // of group boxes.
            gbRiskReg.Visibility = Visibility.Hidden;
            gbRiskDepo.Visibility = Visibility.Hidden;
            gbRiskDepoSD.Visibility = Visibility.Hidden;
            gbRiskSD.Visibility = Visibility.Hidden;

            gbStat.Visibility = Visibility.Hidden;
            gbStatSelf.Visibility = Visibility.Hidden;

            gbReg.Visibility = Visibility.Hidden;
            gbDepo.Visibility = Visibility.Hidden;
            gbSpecdep.Visibility = Visibility.Hidden;

            gbRegSelf.Visibility = Visibility.Hidden;
            gbDepoSelf.Visibility = Visibility.Hidden;
            gbSpecdepSelf.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Закрытие формы
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Answering No sets Cancel and keeps the window open. This prompt also runs when
            // menuExit_Click calls Close, so every way of leaving asks once.
            if (MessageBox.Show("Выйти из программы?", "Выход из программы", MessageBoxButton.YesNo, MessageBoxImage.Question)
                == MessageBoxResult.No)
            {
                e.Cancel = true;
            }
        }
        #endregion

        #region Перечень событий меню
        /// <summary>
        /// Аутентификация
        /// </summary>
        private void menuAuth_Click(object sender, RoutedEventArgs e)
        {
            #region Формирование сертификата

            // TrustHelper supplies the certificate; a null result ends the handler with no request
            // and no message.
            _x509 = TrustHelper.GetCertificateX509("Укажите сертификат для подписания ЭП", true, true);

            if (_x509 != null)
            {

                #endregion

                #region Запрос

                RightsGetResponse _modelResponse = null;

                string error = string.Empty;
                // Builds the rights URL from the api setting; every request in this window uses
                // the same base address plus its own path.
                string url = ConfigurationManager.AppSettings["api"] + "/api/Rights";

                // The collection is rebuilt from the certificate's raw bytes and stored in the
                // field, because every later request in this window attaches this same collection
                // as its client certificates.
                certificates = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();

                certificates.Import(_x509.RawData);

                // Same request shape as every call here: any failure while connecting, reading or
                // parsing lands in the catch and is turned into text, so the handler carries on
                // and only shows a message.
                try
                {
                    // A fresh HttpWebRequest is created per call: GET with a JSON content type and
                    // the certificate collection attached.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.ContentType = "application/json";
                    request.Method = "GET";
                    request.ClientCertificates = certificates;

                    // GetResponse throws a WebException for an error status code, which sends
                    // control to the catch before any JSON is read.
                    using (var streamReader = new StreamReader(request.GetResponse().GetResponseStream()))
                    {
                        // A body that deserializes to null becomes a fixed error text; State 0
                        // takes the server's own Error text. Any other State leaves error empty.
                        _modelResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<RightsGetResponse>(streamReader.ReadToEnd().ToString());

                        if (_modelResponse == null)
                        {
                            error = "Ответ не содержит JSON-данных";
                        }
                        else if (_modelResponse.State == 0)
                        {
                            error = _modelResponse.Error;
                        }
                    }
                }
                catch (Exception err)
                {
                    // ExceptionHelper turns the exception into the text shown. _modelResponse
                    // stays null in this case, so the rights step below is skipped.
                    error = Valdeto.Selrazo.Utilites.ExceptionHelper.getException(err);
                }

                // One message box per request, whichever of the three error sources filled error.
                if (!string.IsNullOrEmpty(error))
                {
                    System.Windows.MessageBox.Show(error);
                }

                #endregion

                #region Обработка

                // Rights are applied only when the reply exists and State is exactly 1. Otherwise
                // the no-data message below is shown, so a State 0 reply produces two boxes: the
                // server error, then that message.
                if (_modelResponse != null && _modelResponse.State == 1)
                {
                    // Each flag is set to true when the reply grants that right; none of them is
                    // set to false in this handler.
                    if (_modelResponse.View)
                        _isRiskView = true;

                    if (_modelResponse.Add)
                        _isRiskAdd = true;

                    if (_modelResponse.Edit)
                        _isRiskEdit = true;

                    if (_modelResponse.Delete)
                        _isRiskDelete = true;

                    #region Заполнение интерфейса

                    // setControl must run after the flags are set, because it reads them to decide
                    // which menus, the toolbar and the certificate item become visible.
                    setControl();

                    // The classifier and the quarter and year lists are loaded only when the user
                    // can view, add or edit. A delete-only user gets none of them, and the delete
                    // tab reads only its text fields.
                    if (_isRiskView || _isRiskAdd || _isRiskEdit)
                    {
                        #region Запрос данных

                        error = string.Empty;
                        // error is cleared so the outcome of the rights request does not count
                        // against this one.
                        url = ConfigurationManager.AppSettings["api"] + "/api/VocRisk";

                        try
                        {
                            HttpWebRequest requestGet = (HttpWebRequest)WebRequest.Create(url);
                            requestGet.ContentType = "application/json";
                            requestGet.Method = "GET";
                            requestGet.ClientCertificates = certificates;

                            using (var streamReader = new StreamReader(requestGet.GetResponse().GetResponseStream()))
                            {
                                var result = streamReader.ReadToEnd();

                                // Stored in the field _voc, which toolView_Click later reads to
                                // name kinds, subkinds and risks in the report.
                                _voc = Newtonsoft.Json.JsonConvert.DeserializeObject<VocRiskGetResponse>(result.ToString());

                                if (_voc == null)
                                {
                                    error = "Ответ не содержит JSON-данных";
                                }
                                else if (_voc.State == 0)
                                {
                                    // On State 0 _voc is still kept, but the check below requires
                                    // State 1 before any combo item is built.
                                    error = _voc.Error;
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            error = Valdeto.Selrazo.Utilites.ExceptionHelper.getException(err);
                        }

                        if (!string.IsNullOrEmpty(error))
                        {
                            System.Windows.MessageBox.Show(error);
                        }

                        #endregion

                        #region По списку элемент справочника

                        // The combo list is built only when all three lists have items and State
                        // is 1. Otherwise the combos stay empty and toolEditSearch_Click cannot
                        // match the returned risk to an item.
                        if (_voc != null
                            && _voc.ListVocRisk != null && _voc.ListVocRisk.Count() > 0
                            && _voc.ListVocRiskKind != null && _voc.ListVocRiskKind.Count() > 0
                            && _voc.ListVocRiskKindSub != null && _voc.ListVocRiskKindSub.Count() > 0
                            && _voc.State == 1)
                        {
                            // Builds a flattened three-level list for the combos: each kind row is
                            // followed by its subkinds, and each subkind by its risks, every level
                            // ordered by ID. Type 1, 2 and 3 mark the level of each row.
                            foreach (var _itemKind in _voc.ListVocRiskKind.OrderBy(x => x.VocRiskKindId))
                            {
                                Combo combo = new Combo();

                                // The offsets put kind and subkind rows in separate ID ranges from
                                // risk rows, which keep their own VocRiskId, as long as raw IDs
                                // stay below 1000000. Example: kind 3 gives 100000003, subkind 12
                                // gives 1000012, and risk 45 stays 45.
                                combo.ID = _itemKind.VocRiskKindId + 100000000;
                                combo.Name = _itemKind.Name;
                                combo.Type = 1;
                                _listVocRisk.Add(combo);

                                #region По списку элемент справочника

                                // Subkinds are matched by VocRiskKindId, so a subkind whose kind
                                // is absent from ListVocRiskKind never appears in the combo.
                                foreach (var _itemKindSub in _voc.ListVocRiskKindSub.Where(x => x.VocRiskKindId == _itemKind.VocRiskKindId)
                                                                         .OrderBy(x => x.VocRiskKindSubId))
                                {
                                    combo = new Combo();

                                    combo.ID = _itemKindSub.VocRiskKindSubId + 1000000;
                                    combo.Name = _itemKindSub.Name;
                                    combo.Type = 2;
                                    _listVocRisk.Add(combo);

                                    #region По списку элемент справочника

                                    // A risk is listed only under the kind and subkind pair it
                                    // names. Risks whose pair is not produced by the loops above
                                    // are left out of the combo.
                                    foreach (var _vocRisk in _voc.ListVocRisk.Where(x => x.VocRiskKindId == _itemKind.VocRiskKindId
                                                                                      && x.VocRiskKindSubId == _itemKindSub.VocRiskKindSubId)
                                                                             .OrderBy(x => x.VocRiskId))
                                    {
                                        combo = new Combo();

                                        // The raw VocRiskId lets toolAdd_Click send the selected
                                        // ID unchanged and lets toolEditSearch_Click find the item
                                        // by the ID the server returns.
                                        combo.ID = _vocRisk.VocRiskId;
                                        combo.Name = _vocRisk.Name;
                                        combo.Type = 3;
                                        _listVocRisk.Add(combo);
                                    }

                                    #endregion
                                }

                                #endregion
                            }
                        }

                        #endregion

                        #region Квартлы и годы

                        // Quarter items 1 to 4, each ID equal to its shown number; toolView_Click
                        // accepts exactly this range.
                        for (int i = 1; i <= 4; i++)
                        {
                            _listQuarter.Add(new Combo()
                            {
                                ID = i,
                                Name = i.ToString()
                            });
                        }

                        // One item per year from 2019 to the current year inclusive, so for
                        // current year N there are N minus 2018 items. toolView_Click checks the
                        // same bounds against the clock when it is clicked.
                        for (int i = 2019; i <= DateTime.Now.Year; i++)
                        {
                            _listYear.Add(new Combo()
                            {
                                ID = i,
                                Name = i.ToString()
                            });
                        }

                        #endregion
                    }

                    #endregion
                }
                else
                {
                    System.Windows.MessageBox.Show("Данные отсутствуют. Обратитесь к персоналу сервиса.");
                }

                #endregion
            }
        }

        #region Управление видимостью интерфейса
        /// <summary>
        /// Управление видимостью интерфейса
        /// </summary>
        private void setControl()
        {
            // Each right maps to its own menu item. Add, edit and delete each turn menuService on,
            // but none of their else branches hides it; only the no-rights branch below does.
            if (_isRiskView)
            {
                menuRisk.Visibility = Visibility.Visible;
            }
            else
            {
                menuRisk.Visibility = Visibility.Hidden;
            }

            if (_isRiskAdd)
            {
                menuService.Visibility = Visibility.Visible;
                menuRiskAdd.Visibility = Visibility.Visible;
            }
            else
            {
                menuRiskAdd.Visibility = Visibility.Hidden;
            }

            if (_isRiskEdit)
            {
                menuService.Visibility = Visibility.Visible;
                menuRiskEdit.Visibility = Visibility.Visible;
            }
            else
            {
                menuRiskEdit.Visibility = Visibility.Hidden;
            }

            if (_isRiskDelete)
            {
                menuService.Visibility = Visibility.Visible;
                menuRiskDelete.Visibility = Visibility.Visible;
            }
            else
            {
                menuRiskDelete.Visibility = Visibility.Hidden;
            }

            // With at least one right, the sign-in item is hidden and the toolbar and certificate
            // item are shown. With none, the window returns to its signed-out layout, which also
            // hides menuRisk and menuService whatever the branches above set.
            if (_isRiskView
                || _isRiskAdd
                || _isRiskEdit
                || _isRiskDelete)
            {
                menuAuth.Visibility = Visibility.Hidden;
                toolMain.Visibility = Visibility.Visible;
                menuCert.Visibility = Visibility.Visible;
            }
            else
            {
                menuAuth.Visibility = Visibility.Visible;
                toolMain.Visibility = Visibility.Hidden;
                menuCert.Visibility = Visibility.Hidden;
                menuRisk.Visibility = Visibility.Hidden;
                menuService.Visibility = Visibility.Hidden;
            }

            // The separator shows only when the add item sits next to edit or delete. Example: add
            // plus delete shows it, while edit plus delete without add does not.
            if (_isRiskAdd && (_isRiskEdit || _isRiskDelete))
            {
                sepRiskEditDelete.Visibility = Visibility.Visible;
            }
            else
            {
                sepRiskEditDelete.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        /// <summary>
        /// Просмотр рисков
        /// </summary>
        private void menuRisk_Click(object sender, RoutedEventArgs e)
        {
            #region Интерфейс

            // Hides the previous report, so the view tab opens empty until toolView_Click
            // succeeds.
            gbRiskReg.Visibility = Visibility.Hidden;
            gbRiskDepo.Visibility = Visibility.Hidden;
            gbRiskDepoSD.Visibility = Visibility.Hidden;
            gbRiskSD.Visibility = Visibility.Hidden;

            gbStat.Visibility = Visibility.Hidden;
            gbStatSelf.Visibility = Visibility.Hidden;

            gbReg.Visibility = Visibility.Hidden;
            gbDepo.Visibility = Visibility.Hidden;
            gbSpecdep.Visibility = Visibility.Hidden;
            
            gbRegSelf.Visibility = Visibility.Hidden;
            gbDepoSelf.Visibility = Visibility.Hidden;
            gbSpecdepSelf.Visibility = Visibility.Hidden;

            // _mode becomes View but Clear is not called here, so the add, edit and delete fields
            // keep their contents.
            _mode = codeMode.View;

            tabMain.SelectedItem = tabView;
            tabMain.Visibility = Visibility.Visible;

            // BeginInit and EndInit bracket the ItemsSource change as one initialization batch for
            // each combo; the lists were filled at sign-in.
            comboQuarter.BeginInit();
            comboQuarter.ItemsSource = _listQuarter;
            comboQuarter.EndInit();

            comboYear.BeginInit();
            comboYear.ItemsSource = _listYear;
            comboYear.EndInit();

            // Only the report button is shown on this tab; the other tool buttons belong to the
            // add, edit and delete tabs.
            toolView.Visibility = Visibility.Visible;
            toolAdd.Visibility = Visibility.Hidden;
            toolEditSearch.Visibility = Visibility.Hidden;
            toolEdit.Visibility = Visibility.Hidden;
            toolDelete.Visibility = Visibility.Hidden;
            toolClear.Visibility = Visibility.Hidden;

            #endregion
        }

        /// <summary>
        /// Услуги
        /// </summary>
        private void menuService_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Выход из программы
        /// </summary>
        private void menuExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Сертификат
        /// </summary>
        private void menuCert_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows the system certificate dialog for the signed-in certificate. Before
                // sign-in _x509 is null and nothing happens; any exception from the dialog is
                // caught and discarded.
                if (_x509 != null)
                {
                    System.Security.Cryptography.X509Certificates.X509Certificate2UI.DisplayCertificate(_x509);
                }
            }
            catch (Exception) { }
        }
        #endregion

        #region Перечень событий для инструментов
        /// <summary>
        /// Просмотр <--> Отчет
        /// </summary>
        private void toolView_Click(object sender, RoutedEventArgs e)
        {
            #region Интерфейс

            // Hides every result group box first, so a failed check, a failed request or an empty
            // result leaves the area blank instead of showing the previous report.
            gbRiskReg.Visibility = Visibility.Hidden;
            gbRiskDepo.Visibility = Visibility.Hidden;
            gbRiskDepoSD.Visibility = Visibility.Hidden;
            gbRiskSD.Visibility = Visibility.Hidden;

            gbStat.Visibility = Visibility.Hidden;
            gbStatSelf.Visibility = Visibility.Hidden;

            gbReg.Visibility = Visibility.Hidden;
            gbDepo.Visibility = Visibility.Hidden;
            gbSpecdep.Visibility = Visibility.Hidden;

            gbRegSelf.Visibility = Visibility.Hidden;
            gbDepoSelf.Visibility = Visibility.Hidden;
            gbSpecdepSelf.Visibility = Visibility.Hidden;

            #endregion

            #region Проверка

            // The request model is filled by the checks below, and any failed check returns before
            // a request is sent.
            RiskGetResponse _modelResponse = new RiskGetResponse();
            RiskGetRequest _modelRequest = new RiskGetRequest();

            // The quarter must be a Combo with ID 1 to 4, matching the list built at sign-in;
            // anything else stops the handler with a message.
            if (comboQuarter.SelectedItem != null && comboQuarter.SelectedItem is Combo)
            {
                if ((comboQuarter.SelectedItem as Combo).ID >= 1
                    && (comboQuarter.SelectedItem as Combo).ID <= 4)
                {
                    _modelRequest.Quarter = (comboQuarter.SelectedItem as Combo).ID;
                }
                else
                {
                    System.Windows.MessageBox.Show("Не указан квартал");

                    return;
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Не указан квартал");

                return;
            }

            if (comboYear.SelectedItem != null && comboYear.SelectedItem is Combo)
            {
                // The upper bound is read from the clock at click time, the same way the year list
                // was built.
                if ((comboYear.SelectedItem as Combo).ID >= 2019
                    && (comboYear.SelectedItem as Combo).ID <= DateTime.Now.Year)
                {
                    _modelRequest.Year = (comboYear.SelectedItem as Combo).ID;
                }
                else
                {
                    System.Windows.MessageBox.Show("Не указан год");

                    return;
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Не указан год");

                return;
            }

            // RiskDate is DateRisk when radioDateRisk is checked and DateDetect otherwise;
            // RiskView is set the same way from radioViewAll, All when checked and View otherwise.
            if (radioDateRisk.IsChecked == true)
            {
                _modelRequest.RiskDate = codeRiskDate.DateRisk;
            }
            else
            {
                _modelRequest.RiskDate = codeRiskDate.DateDetect;
            }

            if (radioViewAll.IsChecked == true)
            {
                _modelRequest.RiskView = codeRiskView.All;
            }
            else
            {
                _modelRequest.RiskView = codeRiskView.View;
            }
            #endregion

            #region Запрос данных

            string error = string.Empty;
            // The report is fetched with a POST whose body is the serialized request model.
            string url1 = ConfigurationManager.AppSettings["api"] + "/api/Risk";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url1);
                request.ContentType = "application/json";
                request.Method = "POST";
                request.ClientCertificates = certificates;

                // The writer is disposed before GetResponse runs, which closes the request stream
                // so the body is complete before the reply is read.
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    var result = Newtonsoft.Json.JsonConvert.SerializeObject(_modelRequest);
                    streamWriter.Write(result);
                }

                // An error status from the server raises in GetResponse and goes to the catch.
                using (var streamReader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();

                    // _modelResponse is replaced by the deserialized reply; a null reply fails the
                    // check below.
                    _modelResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<RiskGetResponse>(result.ToString());

                    if (_modelResponse == null)
                    {
                        error = "Ответ не содержит JSON-данных";
                    }
                    else if (_modelResponse.State == 0)
                    {
                        error = _modelResponse.Error;
                    }
                }
            }
            catch (Exception err)
            {
                error = Valdeto.Selrazo.Utilites.ExceptionHelper.getException(err);
            }

            if (!string.IsNullOrEmpty(error))
            {
                System.Windows.MessageBox.Show(error);
            }
            #endregion

            #region Обработка

            // The report is built only when the reply has a List, at least one of the three stat
            // blocks and State 1; otherwise the group boxes stay hidden from the reset at the top.
            if (_modelResponse != null
                && _modelResponse.List != null
                && (_modelResponse.StatReg != null
                    || _modelResponse.StatDepo != null 
                    || _modelResponse.StatSpecdep != null))
            {
                if (_modelResponse.State == 1)
                {
                    // _listK and _listKS record which kind and subkind headers are already in
                    // _listRisk, so each header is added once. A header appears where its kind or
                    // subkind is first seen in the reply's order, and rows are not regrouped
                    // afterwards.
                    List<int> _listK = new List<int>();
                    List<int> _listKS = new List<int>();
                    _listRisk = new List<ModelRiskCountStat>();

                    #region Заполнение

                    for (int i = 0; i < _modelResponse.List.Count; i++)
                    {
                        // _voc comes from sign-in. A risk missing from it, or every risk when the
                        // classifier failed to load, is silently dropped from the report.
                        var _vocRisk = _voc?.ListVocRisk?.Where(x => x.VocRiskId == _modelResponse.List[i].VocRiskId).FirstOrDefault();
                        // Besides risks missing from _voc, risks whose kind or subkind ID is zero
                        // or less are skipped.
                        if (_vocRisk != null
                            && _vocRisk.VocRiskKindId > 0
                            && _vocRisk.VocRiskKindSubId > 0)
                        {
                            #region Вид

                            if (!_listK.Contains(_vocRisk.VocRiskKindId))
                            {
                                // _listK gets the kind ID only when the kind is found in _voc; the
                                // leaf check below relies on this.
                                var _vocRiskKind = _voc.ListVocRiskKind.Where(x => x.VocRiskKindId == _vocRisk.VocRiskKindId).FirstOrDefault();

                                if (_vocRiskKind != null)
                                {
                                    ModelRiskCountStat _data = new ModelRiskCountStat();

                                    _data.Name = _vocRiskKind.Name;
                                    _data.Type = 1;

                                    _listRisk.Add(_data);

                                    _listK.Add(_vocRisk.VocRiskKindId);
                                }
                            }

                            #endregion

                            #region Подвид

                            if (!_listKS.Contains(_vocRisk.VocRiskKindSubId))
                            {
                                // Subkinds are tracked by subkind ID alone, whatever kind they sit
                                // under.
                                var _vocRiskKindSub = _voc.ListVocRiskKindSub.Where(x => x.VocRiskKindSubId == _vocRisk.VocRiskKindSubId).FirstOrDefault();

                                if (_vocRiskKindSub != null)
                                {
                                    ModelRiskCountStat _data = new ModelRiskCountStat();

                                    _data.Name = _vocRiskKindSub.Name;
                                    _data.Type = 2;

                                    _listRisk.Add(_data);

                                    _listKS.Add(_vocRisk.VocRiskKindSubId);
                                }
                            }

                            #endregion

                            #region Кол-во

                            // A leaf row is added only when its kind header exists. So a risk
                            // whose kind is missing from ListVocRiskKind is dropped, even though
                            // its subkind header may already have been added.
                            if (_listK.Contains(_vocRisk.VocRiskKindId))
                            {
                                ModelRiskCountStat _data = new ModelRiskCountStat();
                                // Id is the 1-based position in the reply's List, not the
                                // classifier ID. Skipped entries leave gaps: if entry 2 is
                                // skipped, the rows carry 1 and 3.
                                _data.Id = (i + 1);
                                _data.Count = _modelResponse.List[i].Count;
                                _data.Name = _vocRisk.Name;
                                _data.Type = 3;

                                // The Is flags start false and become true for each stat block
                                // present; every row of one reply gets the same flags.
                                _data.IsReg = false;
                                _data.IsDepo = false;
                                _data.IsSpecdep = false;

                                #region Реестры

                                if (_modelResponse.StatReg != null)
                                {
                                    _data.IsReg = true;

                                    // Each ratio divides the risk count by a base figure and is
                                    // formatted with ten decimals. A base that is zero, negative
                                    // or null gives a formatted zero instead of a division.
                                    // Example: Count 5 and CountShareholder 200 give 0.025, shown
                                    // as 0.0250000000 with the current culture's decimal
                                    // separator.
                                    if (_modelResponse.StatReg?.CountShareholder > 0)
                                    {
                                        _data.CountShareholder = string.Format("{0:0.0000000000}", _data.Count / Convert.ToDecimal( _modelResponse.StatReg.CountShareholder)); 
                                    }
                                    else
                                    {
                                        _data.CountShareholder = string.Format("{0:0.0000000000}", 0);
                                    }

                                    if (_modelResponse.StatReg?.CountIssuer > 0)
                                    {
                                        _data.CountIssuer = string.Format("{0:0.0000000000}", _data.Count / Convert.ToDecimal(_modelResponse.StatReg.CountIssuer));
                                    }
                                    else
                                    {
                                        _data.CountIssuer = string.Format("{0:0.0000000000}", 0);
                                    }

                                    if (_modelResponse.StatReg?.CountOper > 0)
                                    {
                                        _data.CountOper = string.Format("{0:0.0000000000}", _data.Count / Convert.ToDecimal(_modelResponse.StatReg.CountOper));
                                    }
                                    else
                                    {
                                        _data.CountOper = string.Format("{0:0.0000000000}", 0);
                                    }

                                    // SobcapInsur and Finance use twenty decimals, and the
                                    // division uses the base as it is, with no Convert.ToDecimal.
                                    if (_modelResponse.StatReg?.SobcapInsur > 0)
                                    {
                                        _data.SobcapInsur = string.Format("{0:0.00000000000000000000}", _data.Count / _modelResponse.StatReg.SobcapInsur);
                                    }
                                    else
                                    {
                                        _data.SobcapInsur = string.Format("{0:0.00000000000000000000}", 0);
                                    }

                                    if (_modelResponse.StatReg?.Finance > 0)
                                    {
                                        _data.Finance = string.Format("{0:0.00000000000000000000}", _data.Count / _modelResponse.StatReg.Finance);
                                    }
                                    else
                                    {
                                        _data.Finance = string.Format("{0:0.00000000000000000000}", 0);
                                    }
                                }

                                #endregion

                                #region Депозитарии

                                if (_modelResponse.StatDepo != null)
                                {
                                    _data.IsDepo = true;

                                    // Same rule for the depository figures: a zero, negative or
                                    // missing base gives a formatted zero.
                                    if (_modelResponse.StatDepo?.CountDepo > 0)
                                    {
                                        _data.CountDepo = string.Format("{0:0.0000000000}", _data.Count / Convert.ToDecimal(_modelResponse.StatDepo.CountDepo));
                                    }
                                    else
                                    {
                                        _data.CountDepo = string.Format("{0:0.0000000000}", 0);
                                    }

                                    if (_modelResponse.StatDepo?.MarketValueOfSecurities > 0)
                                    {
                                        _data.MarketValueOfSecurities = string.Format("{0:0.00000000000000000000}", _data.Count / _modelResponse.StatDepo.MarketValueOfSecurities);
                                    }
                                    else
                                    {
                                        _data.MarketValueOfSecurities = string.Format("{0:0.00000000000000000000}", 0);
                                    }
                                }
                                #endregion

                                #region Спецдепозитарии

                                if (_modelResponse.StatSpecdep != null)
                                {
                                    _data.IsSpecdep = true;

                                    // Same rule for the special depository figures. SobcapInsur
                                    // here fills SobcapInsurSD, so the register and special
                                    // depository values stay in separate fields.
                                    if (_modelResponse.StatSpecdep?.AmountOfControlledProperty > 0)
                                    {
                                        _data.AmountOfControlledProperty = string.Format("{0:0.00000000000000000000}", _data.Count / _modelResponse.StatSpecdep.AmountOfControlledProperty);
                                    }
                                    else
                                    {
                                        _data.AmountOfControlledProperty = string.Format("{0:0.00000000000000000000}", 0);
                                    }

                                    if (_modelResponse.StatSpecdep?.CountFond > 0)
                                    {
                                        _data.CountFond = string.Format("{0:0.0000000000}", _data.Count / Convert.ToDecimal(_modelResponse.StatSpecdep.CountFond));
                                    }
                                    else
                                    {
                                        _data.CountFond = string.Format("{0:0.0000000000}", 0);
                                    }

                                    if (_modelResponse.StatSpecdep?.CountPortfolio > 0)
                                    {
                                        _data.CountPortfolio = string.Format("{0:0.0000000000}", _data.Count / Convert.ToDecimal(_modelResponse.StatSpecdep.CountPortfolio));
                                    }
                                    else
                                    {
                                        _data.CountPortfolio = string.Format("{0:0.0000000000}", 0);
                                    }

                                    if (_modelResponse.StatSpecdep?.CountUK > 0)
                                    {
                                        _data.CountUK = string.Format("{0:0.0000000000}", _data.Count / Convert.ToDecimal(_modelResponse.StatSpecdep.CountUK));
                                    }
                                    else
                                    {
                                        _data.CountUK = string.Format("{0:0.0000000000}", 0);
                                    }

                                    if (_modelResponse.StatSpecdep?.SobcapInsur > 0)
                                    {
                                        _data.SobcapInsurSD = string.Format("{0:0.00000000000000000000}", _data.Count / _modelResponse.StatSpecdep.SobcapInsur);
                                    }
                                    else
                                    {
                                        _data.SobcapInsurSD = string.Format("{0:0.00000000000000000000}", 0);
                                    }
                                }

                                #endregion

                                // Added after all three stat blocks are applied, so one row
                                // carries every ratio the reply allows.
                                _listRisk.Add(_data);
                            }

                            #endregion
                        }
                    }

                    #endregion

                    // The same _listRisk instance is bound to every table that is shown. The
                    // register table depends only on StatReg. The other three are chosen by which
                    // of StatDepo and StatSpecdep are present: depository only, both, or special
                    // depository only, so at most one of them shows.
                    if (_listRisk != null
                        && _listRisk.Count > 0)
                    {
                        if (_modelResponse.StatReg != null)
                        {
                            lstRiskReg.BeginInit();
                            lstRiskReg.ItemsSource = _listRisk;
                            lstRiskReg.EndInit();
                            gbRiskReg.Visibility = Visibility.Visible;
                        }

                        // The depository table and the combined depository/special-depository
                        // table are mutually exclusive by StatSpecdep.
                        if (_modelResponse.StatDepo != null
                                && _modelResponse.StatSpecdep == null)
                        {
                            lstRiskDepo.BeginInit();
                            lstRiskDepo.ItemsSource = _listRisk;
                            lstRiskDepo.EndInit();
                            gbRiskDepo.Visibility = Visibility.Visible;
                        }

                        if (_modelResponse.StatDepo != null
                            && _modelResponse.StatSpecdep != null)
                        {
                            lstRiskDepoSD.BeginInit();
                            lstRiskDepoSD.ItemsSource = _listRisk;
                            lstRiskDepoSD.EndInit();
                            gbRiskDepoSD.Visibility = Visibility.Visible;
                        }

                        if (_modelResponse.StatDepo == null
                            && _modelResponse.StatSpecdep != null)
                        {
                            lstRiskSD.BeginInit();
                            lstRiskSD.ItemsSource = _listRisk;
                            lstRiskSD.EndInit();
                            gbRiskSD.Visibility = Visibility.Visible;
                        }

                        // gbStat and gbStatSelf become visible whenever this block runs, while the
                        // boxes inside them depend on each stat block of the reply.
                        gbStat.Visibility = Visibility.Visible;

                        #region Реестры
                        if (_modelResponse.StatReg != null)
                        {
                            gbReg.Visibility = Visibility.Visible;

                            //Формирование показателей
                            txtCountShareholder.Text = _modelResponse.StatReg.CountShareholder.ToString(); 
                            // The base figures are shown as plain ToString text, in the current
                            // culture and without the fixed decimals used for the ratios.
                            txtCountIssuer.Text = _modelResponse.StatReg.CountIssuer.ToString(); 
                            txtCountOper.Text = _modelResponse.StatReg.CountOper.ToString(); 

                            txtSobcapInsurReg.Text = _modelResponse.StatReg.SobcapInsur.ToString(); 
                            txtFinance.Text = _modelResponse.StatReg.Finance.ToString(); 
                        }
                        #endregion

                        #region Депозитарии
                        if (_modelResponse.StatDepo != null)
                        {
                            gbDepo.Visibility = Visibility.Visible;

                            //Формирование показателей
                            txtCountDepo.Text = _modelResponse.StatDepo.CountDepo.ToString(); 
                            txtMarketValueOfSecurities.Text = _modelResponse.StatDepo.MarketValueOfSecurities.ToString(); 

                        }
                        #endregion

                        #region Спецдепозитарии
                        if (_modelResponse.StatSpecdep != null)
                        {
                            gbSpecdep.Visibility = Visibility.Visible;

                            //Формирование показателей
                            txtAmountOfControlledProperty.Text = _modelResponse.StatSpecdep.AmountOfControlledProperty.ToString(); 
                            txtCountFond.Text = _modelResponse.StatSpecdep.CountFond.ToString(); 
                            txtCountPortfolio.Text = _modelResponse.StatSpecdep.CountPortfolio.ToString(); 
                            txtCountUK.Text = _modelResponse.StatSpecdep.CountUK.ToString(); 
                            txtSobcapInsurSD.Text = _modelResponse.StatSpecdep.SobcapInsur.ToString(); 
                        }
                        #endregion

                        #region Собственные заключения
                        gbStatSelf.Visibility = Visibility.Visible;

                        #region Реестры
                        // The Self blocks are shown independently of the main stat blocks, but
                        // only when the report has rows, since they sit inside the _listRisk count
                        // check.
                        if (_modelResponse.StatRegSelf != null)
                        {
                            gbRegSelf.Visibility = Visibility.Visible;

                            //Формирование показателей
                            txtCountShareholderSelf.Text = _modelResponse.StatRegSelf.CountShareholder.ToString();
                            txtCountIssuerSelf.Text = _modelResponse.StatRegSelf.CountIssuer.ToString();
                            txtCountOperSelf.Text = _modelResponse.StatRegSelf.CountOper.ToString();

                            txtSobcapInsurRegSelf.Text = _modelResponse.StatRegSelf.SobcapInsur.ToString();
                            txtFinanceSelf.Text = _modelResponse.StatRegSelf.Finance.ToString();
                        }
                        #endregion

                        #region Депозитарии
                        if (_modelResponse.StatDepoSelf != null)
                        {
                            gbDepoSelf.Visibility = Visibility.Visible;

                            //Формирование показателей
                            txtCountDepoSelf.Text = _modelResponse.StatDepoSelf.CountDepo.ToString();
                            txtMarketValueOfSecuritiesSelf.Text = _modelResponse.StatDepoSelf.MarketValueOfSecurities.ToString();

                        }
                        #endregion

                        #region Спецдепозитарии
                        if (_modelResponse.StatSpecdepSelf != null)
                        {
                            gbSpecdepSelf.Visibility = Visibility.Visible;

                            //Формирование показателей
                            txtAmountOfControlledPropertySelf.Text = _modelResponse.StatSpecdepSelf.AmountOfControlledProperty.ToString();
                            txtCountFondSelf.Text = _modelResponse.StatSpecdepSelf.CountFond.ToString();
                            txtCountPortfolioSelf.Text = _modelResponse.StatSpecdepSelf.CountPortfolio.ToString();
                            txtCountUKSelf.Text = _modelResponse.StatSpecdepSelf.CountUK.ToString();
                            txtSobcapInsurSDSelf.Text = _modelResponse.StatSpecdepSelf.SobcapInsur.ToString();
                        }
                        #endregion

                        #endregion
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Добавить
        /// </summary>
        private void menuRiskAdd_Click(object sender, RoutedEventArgs e)
        {
            #region Интерфейс

            // _mode is set before Clear because Clear reads it; outside Edit mode it leaves the
            // tool buttons to the lines below.
            _mode = codeMode.Add;

            // Switching the tab first does not narrow Clear, which resets the controls of every
            // tab.
            tabMain.SelectedItem = tabAdd;
            tabMain.Visibility = Visibility.Visible;

            // Clear rebinds comboVocRisk to _listVocRisk and enables toolAdd again after an
            // earlier successful add.
            Clear();

            toolView.Visibility = Visibility.Hidden;
            toolAdd.Visibility = Visibility.Visible;
            toolEditSearch.Visibility = Visibility.Hidden;
            toolEdit.Visibility = Visibility.Hidden;
            toolDelete.Visibility = Visibility.Hidden;
            toolClear.Visibility = Visibility.Visible;

            #endregion
        }

        /// <summary>
        /// Редактировать
        /// </summary>
        private void menuRiskEdit_Click(object sender, RoutedEventArgs e)
        {
            #region Интерфейс

            // Setting Edit before Clear makes Clear show the search button and hide the save
            // button.
            _mode = codeMode.Edit;

            tabMain.SelectedItem = tabEdit;
            tabMain.Visibility = Visibility.Visible;

            Clear();

            toolView.Visibility = Visibility.Hidden;
            toolAdd.Visibility = Visibility.Hidden;
            toolEditSearch.Visibility = Visibility.Visible;
            toolEdit.Visibility = Visibility.Hidden;
            toolDelete.Visibility = Visibility.Hidden;
            toolClear.Visibility = Visibility.Visible;

            // Repeats the panel layout Clear already applies: search fields shown, card and result
            // hidden until toolEditSearch_Click finds the event.
            gpEditFind.Visibility = Visibility.Visible;
            gpEditCard.Visibility = Visibility.Hidden;
            gpEditRiskResult.Visibility = Visibility.Hidden;

            #endregion
        }

        /// <summary>
        /// Удалить
        /// </summary>
        private void menuRiskDelete_Click(object sender, RoutedEventArgs e)
        {
            #region Интерфейс
            // _mode becomes Delete; Clear has no branch of its own for this mode.
            _mode = codeMode.Delete;

            tabMain.SelectedItem = tabDelete;
            tabMain.Visibility = Visibility.Visible;

            // Clear empties the delete fields. Unlike the add and edit tabs, toolClear stays
            // hidden here.
            Clear();

            toolView.Visibility = Visibility.Hidden;
            toolAdd.Visibility = Visibility.Hidden;
            toolEditSearch.Visibility = Visibility.Hidden;
            toolEdit.Visibility = Visibility.Hidden;
            toolDelete.Visibility = Visibility.Visible;
            toolClear.Visibility = Visibility.Hidden;

            #endregion
        }
        /// <summary>
        /// Добавить
        /// </summary>
        private void toolAdd_Click(object sender, RoutedEventArgs e)
        {
            #region Проверка

            // Rejects no selection, an item that is not a Combo, or an item with ID 0.
            if (comboVocRisk.SelectedIndex == -1
                || !(comboVocRisk.SelectedItem is Combo)
                || (comboVocRisk.SelectedItem as Combo).ID == 0)
            {
                System.Windows.MessageBox.Show("Не указано рисковое событие");
                return;
            }

            // Each date needs both a picker selection and text that CommonHelper.ToDateTime
            // accepts in the dd.MM.yyyy form; both checks run before .Value is read below.
            if (!dpRisk.SelectedDate.HasValue || CommonHelper.ToDateTime(dpRisk.Text, "dd.MM.yyyy") == null)
            {
                System.Windows.MessageBox.Show("Не указана дата совершения");
                return;
            }

            // A date later than the current moment is refused.
            if (CommonHelper.ToDateTime(dpRisk.Text, "dd.MM.yyyy").Value > DateTime.Now)
            {
                System.Windows.MessageBox.Show("Неверно указана дата совершения");
                return;
            }

            if (!dpDetect.SelectedDate.HasValue || CommonHelper.ToDateTime(dpDetect.Text, "dd.MM.yyyy") == null)
            {
                System.Windows.MessageBox.Show("Не указана дата выявления");
                return;
            }

            if (CommonHelper.ToDateTime(dpDetect.Text, "dd.MM.yyyy").Value > DateTime.Now)
            {
                System.Windows.MessageBox.Show("Неверно указана дата выявления");
                return;
            }

            // The order check compares the pickers' SelectedDate values, while the request sends
            // dates parsed from the text. An event date later than its detection date is refused.
            if (dpRisk.SelectedDate.Value > dpDetect.SelectedDate.Value)
            {
                System.Windows.MessageBox.Show("Неверно указаны даты");
                return;
            }

            #endregion

            #region Запрос

            RiskPostResponse _modelResponse = new RiskPostResponse();
            RiskPostRequest _modelRequest = new RiskPostRequest();

            // The selected Combo ID goes straight into VocRiskId; for a risk row it is the raw
            // classifier ID.
            _modelRequest.VocRiskId = (comboVocRisk.SelectedItem as Combo).ID;
            _modelRequest.DateRisk = CommonHelper.ToDateTime(dpRisk.Text, "dd.MM.yyyy").Value;
            _modelRequest.DateDetect = CommonHelper.ToDateTime(dpDetect.Text, "dd.MM.yyyy").Value;

            string error = string.Empty;
            // /api/RiskAdd receives VocRiskId and the two dates as JSON in the POST body.
            string url = ConfigurationManager.AppSettings["api"] + "/api/RiskAdd";

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = "application/json";
                request.Method = "POST";
                request.ClientCertificates = certificates;

                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    var result = Newtonsoft.Json.JsonConvert.SerializeObject(_modelRequest);
                    streamWriter.Write(result);
                }

                using (var streamReader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    _modelResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<RiskPostResponse>(streamReader.ReadToEnd().ToString());

                    if (_modelResponse == null)
                    {
                        error = "Ответ не содержит JSON-данных";
                    }
                    else if (_modelResponse.State == 0)
                    {
                        error = _modelResponse.Error;
                    }
                }
            }
            catch (Exception err)
            {
                error = Valdeto.Selrazo.Utilites.ExceptionHelper.getException(err);
            }

            if (!string.IsNullOrEmpty(error))
            {
                System.Windows.MessageBox.Show(error);
            }

            #endregion

            #region Обработка

            if (_modelResponse != null
                && _modelResponse.State == 1)
            {
                // Shows the returned ID and HASH, the same pair the edit and delete tabs ask for.
                // toolAdd stays disabled until Clear enables it again.
                txtRiskResult.Text = "ID = " + _modelResponse.Id + Environment.NewLine + "HASH = " + _modelResponse.Hash;
                toolAdd.IsEnabled = false;
            }
            #endregion
        }

        /// <summary>
        /// Поиск рискового события для редактирования
        /// </summary>
        private void toolEditSearch_Click(object sender, RoutedEventArgs e)
        {
            #region Проверка

            // Both ID and hash are required; the text is sent as typed, with no trimming.
            if (string.IsNullOrEmpty(txtEditRiskID.Text)
                || string.IsNullOrEmpty(txtEditRiskHash.Text))
            {
                System.Windows.MessageBox.Show("Не указан параметр для поиска рискового события");
                return;
            }

            #endregion

            #region Запрос

            RiskFindPostResponse _modelResponse = new RiskFindPostResponse();
            ModelIdHash _modelRequest = new ModelIdHash();

            // The same text boxes are read again by toolEdit_Click, so they must keep these values
            // until the edit is saved.
            _modelRequest.Id = txtEditRiskID.Text;
            _modelRequest.Hash = txtEditRiskHash.Text;

            string error = string.Empty;
            string url = ConfigurationManager.AppSettings["api"] + "/api/RiskFind";

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = "application/json";
                request.Method = "POST";
                request.ClientCertificates = certificates;

                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    var result = Newtonsoft.Json.JsonConvert.SerializeObject(_modelRequest);
                    streamWriter.Write(result);
                }

                using (var streamReader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();

                    _modelResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<RiskFindPostResponse>(result.ToString());

                    if (_modelResponse == null)
                    {
                        error = "Ответ не содержит JSON-данных";
                    }
                    else if (_modelResponse.State == 0)
                    {
                        error = _modelResponse.Error;
                    }
                }
            }
            catch (Exception err)
            {
                error = Valdeto.Selrazo.Utilites.ExceptionHelper.getException(err);
            }

            if (!string.IsNullOrEmpty(error))
            {
                System.Windows.MessageBox.Show(error);
            }
            #endregion

            #region Обработка

            if (_modelResponse != null
                && _modelResponse.State == 1)
            {
                #region Заполнение интерфейса

                // The returned VocRiskId is matched against Combo IDs. Kind and subkind rows carry
                // offset IDs, so only a risk row can match while raw IDs stay below the offsets.
                // With no match, an incomplete-data message is shown and the search panel stays.
                var _comboVocRisk = _listVocRisk.Where(x => x.ID == _modelResponse.VocRiskId).FirstOrDefault();

                if (_comboVocRisk != null)
                {
                    comboEditVocRisk.SelectedItem = _comboVocRisk;
                    // The reply's dates go into the pickers; toolEdit_Click later reads them back
                    // through the pickers' text.
                    dpEditRisk.SelectedDate = _modelResponse.DateRisk;
                    dpEditDetect.SelectedDate = _modelResponse.DateDetect;

                    // Swaps the search panel for the card and result panels, and the search button
                    // for the save button.
                    gpEditFind.Visibility = Visibility.Hidden;
                    gpEditCard.Visibility = Visibility.Visible;
                    gpEditRiskResult.Visibility = Visibility.Visible;

                    toolEditSearch.Visibility = Visibility.Hidden;
                    toolEdit.Visibility = Visibility.Visible;
                    toolClear.Visibility = Visibility.Visible;
                }
                else
                {
                    System.Windows.MessageBox.Show("Получены неполные данные");
                }
                #endregion

            }
            #endregion
        }

        /// <summary>
        /// Редактировать
        /// </summary>
        private void toolEdit_Click(object sender, RoutedEventArgs e)
        {
            #region Проверка

            // The same checks as toolAdd_Click, applied to the edit card's combo and pickers.
            if (comboEditVocRisk.SelectedIndex == -1
                || !(comboEditVocRisk.SelectedItem is Combo)
                || (comboEditVocRisk.SelectedItem as Combo).ID == 0)
            {
                System.Windows.MessageBox.Show("Не указано рисковое событие");
                return;
            }

            if (!dpEditRisk.SelectedDate.HasValue || CommonHelper.ToDateTime(dpEditRisk.Text, "dd.MM.yyyy") == null)
            {
                System.Windows.MessageBox.Show("Не указана дата совершения");
                return;
            }

            if (CommonHelper.ToDateTime(dpEditRisk.Text, "dd.MM.yyyy").Value > DateTime.Now)
            {
                System.Windows.MessageBox.Show("Неверно указана дата совершения");
                return;
            }

            if (!dpEditDetect.SelectedDate.HasValue || CommonHelper.ToDateTime(dpEditDetect.Text, "dd.MM.yyyy") == null)
            {
                System.Windows.MessageBox.Show("Не указана дата выявления");
                return;
            }

            if (CommonHelper.ToDateTime(dpEditDetect.Text, "dd.MM.yyyy").Value > DateTime.Now)
            {
                System.Windows.MessageBox.Show("Неверно указана дата выявления");
                return;
            }

            if (dpEditRisk.SelectedDate.Value > dpEditDetect.SelectedDate.Value)
            {
                System.Windows.MessageBox.Show("Неверно указаны даты");
                return;
            }

            #endregion

            #region Запрос

            RiskPostResponse _modelResponse = new RiskPostResponse();
            RiskEditPostRequest _modelRequest = new RiskEditPostRequest();

            // Id and Hash come from the search boxes, now hidden but still holding the values that
            // found the event.
            _modelRequest.Id = txtEditRiskID.Text;
            _modelRequest.Hash = txtEditRiskHash.Text;
            _modelRequest.VocRiskId = (comboEditVocRisk.SelectedItem as Combo).ID;
            _modelRequest.DateRisk = CommonHelper.ToDateTime(dpEditRisk.Text, "dd.MM.yyyy").Value;
            _modelRequest.DateDetect = CommonHelper.ToDateTime(dpEditDetect.Text, "dd.MM.yyyy").Value;

            string error = string.Empty;
            string url = ConfigurationManager.AppSettings["api"] + "/api/RiskEdit";

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = "application/json";
                request.Method = "POST";
                request.ClientCertificates = certificates;

                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    var result = Newtonsoft.Json.JsonConvert.SerializeObject(_modelRequest);
                    streamWriter.Write(result);
                }

                using (var streamReader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    _modelResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<RiskPostResponse>(streamReader.ReadToEnd().ToString());

                    if (_modelResponse == null)
                    {
                        error = "Ответ не содержит JSON-данных";
                    }
                    else if (_modelResponse.State == 0)
                    {
                        error = _modelResponse.Error;
                    }
                }
            }
            catch (Exception err)
            {
                error = Valdeto.Selrazo.Utilites.ExceptionHelper.getException(err);
            }

            if (!string.IsNullOrEmpty(error))
            {
                System.Windows.MessageBox.Show(error);
            }

            #endregion

            #region Обработка

            if (_modelResponse != null
                && _modelResponse.State == 1)
            {
                // Shows the ID and HASH returned by the edit; toolEdit stays disabled until Clear
                // enables it again.
                txtEditRiskResult.Text = "ID = " + _modelResponse.Id + Environment.NewLine + "HASH = " + _modelResponse.Hash;
                toolEdit.IsEnabled = false;

                System.Windows.MessageBox.Show("Готово");
            }
            #endregion
        }

        /// <summary>
        /// Поиск рискового события для удаления
        /// </summary>
        private void toolDeleteSearch_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Удалить
        /// </summary>
        private void toolDelete_Click(object sender, RoutedEventArgs e)
        {
            #region Проверка

            // Delete works from the typed ID and hash alone, with no search step before it.
            if (string.IsNullOrEmpty(txtDeleteRiskID.Text)
                || string.IsNullOrEmpty(txtDeleteRiskHash.Text))
            {
                System.Windows.MessageBox.Show("Не указан параметр рискового события");
                return;
            }

            #endregion

            #region Запрос

            // BaseResponse is enough here because only State and Error are read from the reply.
            BaseResponse _modelResponse = new BaseResponse();
            RiskDeletePostRequest _modelRequest = new RiskDeletePostRequest();

            _modelRequest.Id = txtDeleteRiskID.Text;
            _modelRequest.Hash = txtDeleteRiskHash.Text;

            string error = string.Empty;
            string url = ConfigurationManager.AppSettings["api"] + "/api/RiskDelete";

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = "application/json";
                request.Method = "POST";
                request.ClientCertificates = certificates;

                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    var result = Newtonsoft.Json.JsonConvert.SerializeObject(_modelRequest);
                    streamWriter.Write(result);
                }

                using (var streamReader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    _modelResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseResponse>(streamReader.ReadToEnd().ToString());

                    if (_modelResponse == null)
                    {
                        error = "Ответ не содержит JSON-данных";
                    }
                    else if (_modelResponse.State == 0)
                    {
                        error = _modelResponse.Error;
                    }
                }
            }
            catch (Exception err)
            {
                error = Valdeto.Selrazo.Utilites.ExceptionHelper.getException(err);
            }

            if (!string.IsNullOrEmpty(error))
            {
                System.Windows.MessageBox.Show(error);
            }

            #endregion

            #region Обработка

            if (_modelResponse != null
                && _modelResponse.State == 1)
            {
                // On success the fields are emptied, so a second click fails the empty-field check
                // instead of sending the same pair again.
                txtDeleteRiskID.Text = string.Empty;
                txtDeleteRiskHash.Text = string.Empty;
                txtDeleteRiskResult.Text = string.Empty;

                System.Windows.MessageBox.Show("Готово");
            }
            #endregion
        }

        /// <summary>
        /// Выбор квартала
        /// </summary>
        private void comboQuarter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Выбор года
        /// </summary>
        private void comboYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Список таблицы. Получение фокуса элементом столбца
        /// </summary>
        void OnChildGotFocusListColumn(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region Перечень событий интерфейса

        /// <summary>
        /// Изменение ДАТЫ СОВЕРШЕНИЯ
        /// </summary>
        private void dpRisk_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Изменение ДАТЫ ВЫЯВЛЕНИЯ
        /// </summary>
        private void dpDetect_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Сброс интерфейса
        /// </summary>
        private void Clear()
        {
            // Rebinds both classifier combos to the shared _listVocRisk and clears each one's own
            // selection, so a choice made on one tab does not carry over.
            comboVocRisk.BeginInit();
            comboVocRisk.ItemsSource = _listVocRisk;
            comboVocRisk.EndInit();
            comboVocRisk.SelectedIndex = -1;
            txtRiskResult.Text = string.Empty;
            // Enables again the add, edit and delete buttons that successful requests disabled.
            toolAdd.IsEnabled = true;
            
            toolEdit.IsEnabled = true;

            toolDelete.IsEnabled = true;

            txtEditRiskResult.Text = string.Empty;
            txtEditRiskID.Text = string.Empty;
            txtEditRiskHash.Text = string.Empty;
            gpEditCard.IsEnabled = true;

            comboEditVocRisk.BeginInit();
            comboEditVocRisk.ItemsSource = _listVocRisk;
            comboEditVocRisk.EndInit();
            comboEditVocRisk.SelectedIndex = -1;

            // Returns the edit tab to its search layout.
            gpEditFind.Visibility = Visibility.Visible;
            gpEditCard.Visibility = Visibility.Hidden;
            gpEditRiskResult.Visibility = Visibility.Hidden;

            toolEdit.IsEnabled = true;

            // Only in Edit mode are the search and save buttons switched; in other modes the menu
            // handlers set the tool buttons themselves after calling Clear. toolClear_Click relies
            // on this branch to send an edit in progress back to the search step.
            if (_mode == codeMode.Edit)
            {
                toolEditSearch.Visibility = Visibility.Visible;
                toolEdit.Visibility = Visibility.Hidden;
            }

            // The delete fields are cleared on every call, whatever the mode.
            txtDeleteRiskID.Text = string.Empty;
            txtDeleteRiskHash.Text = string.Empty;
            txtDeleteRiskResult.Text = string.Empty;
        }

        /// <summary>
        /// Очистка интерфейса
        /// </summary>
        private void toolClear_Click(object sender, RoutedEventArgs e)
        {
            // Clear uses the current _mode, so this button resets the open tab accordingly; on the
            // add tab it also enables toolAdd again.
            Clear();
        }
    }
}
