<%@ Page Language="C#" AutoEventWireup="true" Inherits="Scanning_ScanningMethods_ScanServer" ResponseEncoding="utf-8" EnableViewState="false" EnableEventValidation="false" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="System.Linq" %>

<asp:Content ID="HeadContent" ContentPlaceHolderID="HeadContent" runat="server">
     <title>Scanning Methods | Scanning</title>
    <% if (!IsPostBack) { %>
     <script src="../../js/sorttable.js" type="text/javascript"></script>
    <script type="text/javascript">
        
        var confirmmessage = {confirm: undefined}

        // reload page if coming from referred
        if (window.name == "reloader") {
            window.name = "no";
            location.reload();
        }
    
        var server = "<%: Scanserver %>";
        window.tables = new Array();

        var scantargetfilter;
        var targetspage = 0;
        var targetssort = 1;
        var targetsorder = 'asc';
        var ldapConfigurationsFilter;
        var ldapConfigurationsSort = 1;
        var ldapConfigurationsOrder = 'asc';
        var featureGatedScanningTypes = ['<%: (int)LS.Enums.ScanningTargetType.Aws %>', '<%: (int)LS.Enums.ScanningTargetType.AzureAd %>', '<%: (int)LS.Enums.ScanningTargetType.Office365 %>', '<%: (int)LS.Enums.ScanningTargetType.Azure %>',
                                            '<%: (int)LS.Enums.ScanningTargetType.Intune %>', '<%: (int)LS.Enums.ScanningTargetType.IntuneV2 %>', '<%: (int)LS.Enums.ScanningTargetType.ChromeOs %>', '<%: (int)LS.Enums.ScanningTargetType.AirWatch %>',
                                          '<%: (int)LS.Enums.ScanningTargetType.Sccm %>'];

        var exclusionsfilter;
        var exclusionspage = 0;
        var exclusionssort = 1;
        var exclusionsorder = 'asc';

        <%
            byte[] licenseBytes = System.Text.Encoding.UTF8.GetBytes("pid=" + license.OrderReference + "&email=" + license.Orderedby + "&licensetype=" + license.Edition + "&assetlimit=" + license.Assets + "&assetcount=" + ((System.Collections.Generic.Dictionary<string, object>)LS.User.Current().SessionObjects)["assetcount"]);
            string licenseData = Convert.ToBase64String(licenseBytes);
        %>

        $(document).ready(function () {
            $("#ScanServerBlock").css("margin-top", $("#selectserverd").height());
            //set menu act
            $("#navigationLeft a#scanningtargets").addClass("active");
            //Set active server
            $(".selectedServertab").removeClass("selectedServertab");
            $("#Tab_" + server).addClass("selectedServertab");


            //check on enabled scan
            $(".enableScan:not(:checked)").parent().addClass("scanserverdisabled");

            //Enable/Disable SCAN methods
            $(".enableScan").change(function (event) {
                var checked = $(this).prop("checked");
                var sortscan = this.id;
                var src = "ScanningServerActions.aspx?servername=" + server;
                src += "&scan=" + checked.toString();
                src += "&sortscan=" + sortscan;
                var enscan = $(this).parent();

                if (checked) enscan.addClass("scanserverdisabled");
                else enscan.removeClass("scanserverdisabled");


                //Server Action
                $.post(src, function (data) {
                    //UI action
                    if (checked) {
                        enscan.removeClass("scanserverdisabled");
                    } else {
                        enscan.addClass("scanserverdisabled");
                    }
                });
            });

            //Make table editable
            window.tables = MakeConfigtablesArray("#preferedDomainControllers", "ScanningServerActions.aspx?servername=" + server, undefined, undefined, function(data, ret, thirdp) {});

            //Server options

            $(document).on("click", ".delserver", function (event) {
                event.preventDefault();
                var element = this;
                CustomConfirmdialog('Are you sure you want to delete this Scanserver?', function (data) {
                    if (data) {
                        $.post(element.href, function (data) {
                            data = JSON.parse(data);
                            if(data.Error) CustomAlert(data.Emsg, "Error", "error");
                            else window.location = "<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/";
                        });
                    }
                    else return false;
                });
            });
            /*Set Scan now if it has been enabled */
            $(document).on("click", ".scannow", function (event) {
                <% LS.License cachedLicense = (LS.License)LS.Controllers.CacheController.GetFromCache(LS.Enums.CacheItem.License); %>
                event.preventDefault();
                var href = $(this).attr('href');
                var isFeatureGated = doesHrefContainFeatureGatedScanningType(href);
                
                if ($(this).attr('disabled') != 'disabled') {
                    var assetLimit = <%: cachedLicense.AboveAssetLimit(licensedAssets).ToString().ToLowerInvariant() %>; //avoid mixing languages
                    var accessToFeatures = <%: cachedLicense.HasAccessToFeatures().ToString().ToLowerInvariant() %>;
                    var addToQueue = true;
                    
                    if (assetLimit) {
                        CustomAlert("<div style='display:block;float:right;'>This installation's licensed asset limit has been reached. Your Ralvorix license is limited to <%: cachedLicense.Assets %> assets.<br>To resume scanning assets, please upgrade your license.<br>You can request an upgrade via <a href=\'http://www.product.example/purchase.aspx'>this page</a><br>or contact our sales team directly via <a href='mailto:sales@product.example?subject=Asset%20limit%20reached%20-%20upgrade%20quote%20request'>sales@product.example</a></div>", 'Licensed asset limit reached', '');
                        addToQueue = false;
                    } 

                    //LAN-2262 Feature gating - Prevent the user from triggering scans
                    if (isFeatureGated) { 
                        if (!accessToFeatures) {
                            addToQueue = false;
                            CustomAlert("<div style='display:block;float:right;'>This feature is disabled for your license type.<br>Learn how you can <a href=\"https://www.product.example/release-overview/?data=<%: licenseData %>\" target=\"_blank\"><b style='color:#FF8A00;'>enable this feature</b></a>.", 'License warning', 'warning');
                        }
                    }

                    if (addToQueue) {
                        var from = this;

                        //check if row is enabled
                        if (!$(this).closest("tr").find("td:nth-child(4) input").prop("checked")) {
                            CustomAlert("<p class='rred'>Target <strong>not<\/strong> added to the scanqueue. <br \/>Scan has to be enabled first... <\/p>", "", "warning");
                            return false;
                        }

                        CustomConfirmdialog('Are you sure you want to scan this now?', function (data) {
                            if (data) {
                                $.post(from.href, function (data) {
                                    if ($(from).prev().length == 0) $(from).parent().html("<span class=\"lastScan\">In scanning queue <\/span>");
                                    else {
                                        $(from).hide();
                                        $(from).prev().show();
                                    }
                                    CustomAlert("Target added to the scanning queue.", "", "info");
                                });
                            }
                            else return false;
                        });
                    }
                }
            });
           
            $(document).on('change', '#txtIpStart, #txtIpend, #txtPingTimeout', function () {
                scantimes($('#txtPingTimeout').val(), $.trim($("#txtIpStart").val()), $.trim($('#txtIpend').val()), false);
            });

            $(document).on('change', '#IpstartEdit, #IpendEdit, #PingTimeoutEdit', function () {
                scantimes($('#PingTimeoutEdit').val(), $.trim($("#IpstartEdit").val()), $.trim($('#IpendEdit').val()), false);
             });


            //Expand schedules
            $(document).on("click", ".expandschedules", function (event) {
                event.preventDefault();
                var expanding = $(this).html().indexOf("Expand") != -1;

                var imgHtml = "<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/collapse.gif' style='padding-top:1px'\/>&nbsp;";
                if (expanding) {
                    imgHtml += "Show schedule";
                    $("#" + this.rel + " .ShowIPSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowAwsSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowOffice365V2Schedule").html(imgHtml);
                    $("#" + this.rel + " .ShowOffice365Schedule").html(imgHtml);
                    $("#" + this.rel + " .ShowAzureSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowIntuneSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowIntuneV2Schedule").html(imgHtml);
                    $("#" + this.rel + " .ShowChromeOsSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowAirWatchSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowSccmSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowAzureAdSchedule").html(imgHtml);
                    $(this).html('<img width="10" height="10" style="padding-top:2px" src="<%: LS.General.PathPrefix() %>images/cal.png">&nbsp;Hide All Schedules');
                } else {
                    imgHtml += "Hide schedule";
                    $("#" + this.rel + " .ShowIPSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowAwsSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowOffice365V2Schedule").html(imgHtml);
                    $("#" + this.rel + " .ShowOffice365Schedule").html(imgHtml);
                    $("#" + this.rel + " .ShowAzureSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowIntuneSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowIntuneV2Schedule").html(imgHtml);
                    $("#" + this.rel + " .ShowChromeOsSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowAirWatchSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowSccmSchedule").html(imgHtml);
                    $("#" + this.rel + " .ShowAzureAdSchedule").html(imgHtml);
                    $(this).html('<img width="10" height="10" style="padding-top:2px" src="<%: LS.General.PathPrefix() %>images/cal.png">&nbsp;Expand All Schedules');
                }

                $("#" + this.rel + " .ShowIPSchedule").trigger("click");
                $("#" + this.rel + " .ShowAwsSchedule").trigger("click");
                $("#" + this.rel + " .ShowOffice365V2Schedule").trigger("click");
                $("#" + this.rel + " .ShowOffice365Schedule").trigger("click");
                $("#" + this.rel + " .ShowAzureSchedule").trigger("click");
                $("#" + this.rel + " .ShowIntuneSchedule").trigger("click");
                $("#" + this.rel + " .ShowIntuneV2Schedule").trigger("click");
                $("#" + this.rel + " .ShowChromeOsSchedule").trigger("click");
                $("#" + this.rel + " .ShowAirWatchSchedule").trigger("click");
                $("#" + this.rel + " .ShowSccmSchedule").trigger("click");
                $("#" + this.rel + " .ShowAzureAdSchedule").trigger("click");

                $("#" + this.rel + " .ShowAssetGroupSchedule").each(function () {
                    var thishtml = $(this).next().html();
                    if ((expanding && (thishtml === undefined || thishtml == '')) || (!expanding && thishtml != undefined && thishtml != '')) {
                        $(this).trigger("click");
                    }
                });
            });

            $(document).on("click", ".expandoptions", function (event) {
                event.preventDefault();
                var expanding = $(this).html().indexOf("Expand") != -1;

                if (expanding) {
                    $("#" + this.rel + " .ShowIPOptions").html("<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/collapse.gif' style='padding-top:1px'\/>&nbsp;Show options");
                    $(this).html('<img width="10" height="10" style="padding-top:2px" src="<%: LS.General.PathPrefix() %>images/cal.png">&nbsp;Hide All options');
                } else {
                    $("#" + this.rel + " .ShowIPOptions").html("<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/collapse.gif' style='padding-top:1px'\/>&nbsp;Hide options");
                    $(this).html('<img width="10" height="10" style="padding-top:2px" src="<%: LS.General.PathPrefix() %>images/cal.png">&nbsp;Expand All Options');
                }

                $("#" + this.rel + " .ShowIPOptions").trigger("click");
                $("#" + this.rel + " .ShowAssetGroupOptions").each(function () {
                    var thishtml = $(this).next().html();
                    if ((expanding && (thishtml === undefined || thishtml == '')) || (!expanding && thishtml != undefined && thishtml != '')) {
                        $(this).trigger("click");
                    }
                });
            });


            //Show IP schedule link
            $(document).on('click', ".ShowIPSchedule", function (event) {
                event.preventDefault();

                if ($(this).closest("tr").hasClass("dummy")) return false;


                var src = this.href;
                if ($(this).html().toLowerCase().indexOf("show schedule") != -1) {
                    $(this).html("<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/collapse.gif' style='padding-top:1px'\/>&nbsp;Hide schedule");
                    if ($(this).parent().find(".ShowSchedule").length == 0) $(this).parent().append("<div class='ShowSchedule'><\/div>");
                    var closeShowSchedule = $(this).parent().find(".ShowSchedule");
                    closeShowSchedule.empty();
                    closeShowSchedule.load(src, function (eee) {
                        if ($(this).find('#chRecurring').prop('checked')) {
                            $(this).find('#chRecurring').parent().parent().parent().parent().parent().prev().find('.scheduleDay').each(function () {
                                $(this).children().first().attr('checked', false);
                                $(this).children().first().attr('disabled', 'disabled');
                            });
                        }
                    });
                } else {
                    $(this).html("<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/expand.gif' style='padding-top:1px'\/>&nbsp;Show schedule");
                    var closeShowSchedule = $(this).parent().find(".ShowSchedule");

                    closeShowSchedule.empty();
                }
            });

            //Show IP options link
            $(document).on('click', ".ShowIPOptions", function (event) {
                event.preventDefault();

                if ($(this).closest("tr").hasClass("dummy")) return false;


                var src = this.href;
                if ($(this).html().toLowerCase().indexOf("show options") != -1) {
                    $(this).html("<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/collapse.gif' style='padding-top:1px'\/>&nbsp;Hide options");
                    if ($(this).parent().find(".ShowOptions").length == 0) $(this).parent().append("<div class='ShowOptions'><\/div>");
                    var closeShowSchedule = $(this).parent().find(".ShowOptions");
                    closeShowSchedule.empty();
                    closeShowSchedule.load(src, function (eee) {
                        if ($(this).find('#chRecurring').prop('checked')) {
                            $(this).find('#chRecurring').parent().parent().parent().parent().parent().prev().find('.scheduleDay').each(function () {
                                $(this).children().first().attr('checked', false);
                                $(this).children().first().attr('disabled', 'disabled');
                            });
                        }
                    });
                } else {
                    $(this).html("<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/expand.gif' style='padding-top:1px'\/>&nbsp;Show options");
                    var closeShowSchedule = $(this).parent().find(".ShowOptions");

                    closeShowSchedule.empty();
                }
            });
            
            $(document).on('click', '#batchScanning', function (e) {
                e.preventDefault();
                if ($("#scanningtext").val() == '') {
                    CustomAlert('No data entered!');
                }
                else if($("#scanningtext").val().indexOf('<') >= 0 || $("#scanningtext").val().indexOf('>') >= 0) {
                    CustomAlert("<%: LS.Utility.Constants.NoSpecialSignsError %>");
                }
                else {
                    $.post('<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=batchscanning&scanningserver=<%: Scanserver %>', $("#scanningtext").serialize(), function (data) {
                        var json = $.parseJSON(data);
                        if (json.Error) {
                            CustomAlert("Some errors occured: <br />" + json.Emsg, "Error", "error");
                        } else {
                            if (json.Emsg != "") {
                                json.Emsg = "Scanning summary: <br /><br />" + json.Emsg + "<br /> Are you sure you want to continue?";
                            }

                            CustomConfirmdialog(json.Emsg, function(confirm) {
                                if (confirm) {
                                    $.post('<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=addtoscanqueue&scanningserver=<%: Scanserver %>&ping=' + ($('#pingbatch').prop('checked') ? '1' : '2'), $("#scanningtext").serialize(), function(data) {
                                        json = $.parseJSON(data);
                                        if (json.Error) {
                                            CustomAlert("DB error(s): <br /> " + json.Emsg, "Error", "error");
                                        } else {
                                            $("#textscanningresult").fadeIn('fast');
                                            $("#textscanningresult").html('Added to the scanning queue.');
                                            $("#textscanningresult").fadeOut(3500);
                                        }
                                    }).error(function(data) { CustomAlert(data.responseText, "error"); });
                                } else {
                                    return false;
                                }
                            });
                        }
                    }).error(function (data) { CustomAlert(data.responseText, "error"); });
                }
            });

            $(document).on('click', '#clearScanningText', function (e) {
                e.preventDefault();
                $("#scanningtext").val('');
            });

            $("#frfileupload iframe").attr("src", $("#frfileupload iframe").attr("src")); //reload iframe FIX

            $("#frfileupload").dialog({
                autoOpen: false,
                title: "Upload file",
                width: "440px",
                close: function (event, ui) { UploadScanningText(event, ui); },
                modal: true,
                draggable: false,
                buttons: {
                    "Ok": function () {
                        //access iframe trick
                        $('#frfileupload iframe').contents().find('#btnOK').click();
                        $('#frfileupload iframe').contents().find('#loading').css("visibility", "visible");

                    },
                    "Cancel": function () {
                        $(this).dialog("close");
                    }
                }
            });
            $(document).off('click', '#addScanningText');
            $(document).on('click', '#addScanningText', function (event) {
                event.preventDefault();
                $("#frfileupload iframe").attr("src", $("#addScanningText").attr("href"));
                $('#frfileupload iframe').contents().find('#btnOK').css("display", "none");
                $("#frfileupload").dialog('open');
            });


            if ($("#assetGroupsTable input[title='Enabled']").length - 1 == $("#assetGroupsTable input[title='Enabled']:checked").length) {
                $("#enableallassetgroups").html("Disable All Asset Collections");
            }

            if ($("#actaddscanningtarget input[title='Enabled']").length == $("#actaddscanningtarget input[title='Enabled']:checked").length) {
                $("#enableallscanningtargets").html("<img src='../../images/red_cross.png' width='10' height='10' style='padding-top:2px'/>&nbsp;Disable All </a>");
            }

            $(document).on('click', '#enableallscanningtargets', function (event) {
                event.preventDefault();
                var dit = this;
                var endis = "";
                if ($(dit).html().indexOf("Disable") != -1) endis = "&disable=disable";

                $.post(dit.href + endis, function (data) {
                    if ($(dit).html().indexOf("Enable") != -1) {
                        $("#actaddscanningtarget input[title='Enabled']").prop("checked", true);
                        $(dit).html("<img src='../../images/red_cross.png' width='10' height='10' style='padding-top:2px'/>&nbsp;Disable All </a>");
                        $(dit).closest('a').prop('title', 'Disable all scanning targets');
                    } else {
                        $("#actaddscanningtarget input[title='Enabled']").prop("checked", false);
                        $(dit).html("<img src='../../images/tick.png' width='10' height='10' style='padding-top:2px'/>&nbsp;Enable All</a>");
                        $(dit).closest('a').prop('title', 'Enable all scanning targets');
                    }
                    checkdisablescanning();
                }).error(function (event) {
                    CustomAlert("Error during enabling all scanning targets", "Error", "error");
                });
                
            });

            //Show asset group schedule link
            $(document).on('click', '.ShowAssetGroupSchedule, .ShowAwsSchedule, .ShowOffice365V2Schedule, .ShowOffice365Schedule, .ShowAzureSchedule, .ShowIntuneSchedule, .ShowIntuneV2Schedule, .ShowChromeOsSchedule, .ShowAirWatchSchedule, .ShowSccmSchedule, .ShowAzureAdSchedule', function (event) {
                event.preventDefault();

                if ($(this).closest("tr").hasClass("dummy")) return false;


                var src = this.href;
                if ($(this).html().toLowerCase().indexOf("show schedule") != -1) {
                    $(this).html("<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/collapse.gif' style='padding-top:1px'/>&nbsp;Hide schedule");
                    if ($(this).parent().find(".ShowSchedule").length == 0) $(this).parent().append("<div class='ShowSchedule'></div>");
                    var closeShowSchedule = $(this).parent().find(".ShowSchedule");
                    closeShowSchedule.empty();
                    closeShowSchedule.load(src, function () {
                        if ($(this).find('#chRecurring').prop('checked')) {
                            $(this).find('#chRecurring').parent().parent().parent().parent().parent().prev().find('.scheduleDay').each(function () {
                                $(this).children().first().prop('checked', false);
                                $(this).children().first().attr('disabled', 'disabled');
                            });
                        }
                    });
                } else {
                    $(this).html("<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/expand.gif' style='padding-top:1px'/>&nbsp;Show schedule");
                    var closeShowSchedule = $(this).parent().find(".ShowSchedule");

                    closeShowSchedule.empty();
                }
            });

            //Show asset group options link
            $(document).on('click', '.ShowAssetGroupOptions', function (event) {
                event.preventDefault();

                if ($(this).closest("tr").hasClass("dummy")) return false;


                var src = this.href;
                if ($(this).html().toLowerCase().indexOf("show options") != -1) {
                    $(this).html("<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/collapse.gif' style='padding-top:1px'/>&nbsp;Hide options");
                    if ($(this).parent().find(".ShowOptions").length == 0) $(this).parent().append("<div class='ShowOptions'></div>");
                    var closeShowSchedule = $(this).parent().find(".ShowOptions");
                    closeShowSchedule.empty();
                    closeShowSchedule.load(src, function () {
                        if ($(this).find('#chRecurring').prop('checked')) {
                            $(this).find('#chRecurring').parent().parent().parent().parent().parent().prev().find('.scheduleDay').each(function () {
                                $(this).children().first().prop('checked', false);
                                $(this).children().first().attr('disabled', 'disabled');
                            });
                        }
                        return true;
                    });
                } else {
                    $(this).html("<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/expand.gif' style='padding-top:1px'/>&nbsp;Show options");
                    var closeShowSchedule = $(this).parent().find(".ShowOptions");

                    closeShowSchedule.empty();
                }
            });

            $(window).resize();

            setTimeout(function () {
                MethodsScheduleCheck();
            }, 30000);

            <% if (!Ralvorix.FeatureToggles.FeatureTogglesProvider.IsAdDomainScanningOptionsEnabled) { %>
                $(".spinner").bind("keydown", function (event) {
                    event.preventDefault();
                });
                $(".spinner").numeric();
                $(".spinner").spinner(
                {
                    spin: function( event, ui ) {
                        var id = event.target.id;
                        var value;
                        var changed;
                        var error = "";
                        var minhours = id == "minHourRescanSpn" ? (ui.value != "" ? ui.value : 0) : ($("#minHourRescanSpn").val() != "" ? $("#minHourRescanSpn").val() : 0);
                        var mindays = id == "minDayRescanSpn" ? (ui.value != "" ? ui.value : 0) : ($("#minDayRescanSpn").val() != "" ? $("#minDayRescanSpn").val() : 0);
                        var mintime = minhours*3600 + mindays*3600*24;
                        var maxhours = id == "maxHourRescanSpn" ? (ui.value != "" ? ui.value : 0) : ($("#maxHourRescanSpn").val() != "" ? $("#maxHourRescanSpn").val() : 0);
                        var maxdays = id == "maxDayRescanSpn" ? (ui.value != "" ? ui.value : 0) : ($("#maxDayRescanSpn").val() != "" ? $("#maxDayRescanSpn").val() : 0);
                        var maxtime = maxhours*3600 + maxdays*3600*24;
                        var intervalminutes = id == "intervalRescanSpn" ? (ui.value != "" ? ui.value : 0) : ($("#intervalRescanSpn").val() != "" ? $("#intervalRescanSpn").val() : 0);
                        var intervaltime = intervalminutes*60;
                        switch(id) {
                            case "minDayRescanSpn" : 
                            case "minHourRescanSpn" :
                                changed = "minTime";
                                if(intervaltime > mintime) {
                                    error = "The minimum time must be bigger than the check interval time";
                                }
                                if(mintime>maxtime) {
                                    error = "The minimum time must be smaller than the maximum time.";
                                }
                                if(mintime < 3600) {
                                    error = "The minimum time must be at least 1 hour.";
                                }                          
                                if(error == ""){
                                    value = mintime;
                                    window.clearTimeout(minRescanTimeout);
                                    minRescanTimeout = window.setTimeout(function() {
                                        $.post("<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?", { action: "editASsettings", changed: changed, value: value, servername : "<%: Scanserver %>" });
                                    }, 500);
                                    $("#minRescanError").html(error);
                                }else{
                                    $("#minRescanError").html(error);
                                }
                                break;
                            case "maxHourRescanSpn" :
                            case "maxDayRescanSpn" :
                                changed = "maxTime";
                                if(mintime > maxtime) {
                                    error = "The maximum time must be bigger than the minimum time.";
                                }
                                if(maxtime < 3600) {
                                    error = "The maximum time must be at least 1 hour.";
                                }
                                if(error == ""){
                                    value = maxtime;
                                    window.clearTimeout(maxRescanTimeout);
                                    maxRescanTimeout = window.setTimeout(function() {
                                        $.post("<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx", { action: "editASsettings", changed: changed, value: value, servername : "<%: Scanserver %>" });
                                    }, 500);
                                    $("#minRescanError").html(error);
                                }else{
                                    $("#minRescanError").html(error);
                                }
                                break;
                            case "intervalRescanSpn" :
                                changed = "interval";
                                if(intervaltime > mintime) {
                                    error = "The check interval time must be smaller than the minimum time";
                                }
                                if(intervaltime < 60*15) {
                                    error = "The check interval must be at least 15 minutes.";
                                }
                                if(intervaltime > 3600*4) {
                                    error = "The check interval may be maximum 4 hours.";
                                }
                            
                                if(error == ""){
                                    value = intervaltime;
                                    window.clearTimeout(rescanIntervalTimeout);
                                    rescanIntervalTimeout = window.setTimeout(function() {
                                        $.post("<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx", { action: "editASsettings", changed: changed, value: value, servername : "<%: Scanserver %>" });
                                    }, 500);
                                    $("#rescanIntervalError").html(error);
                                }else{
                                    $("#rescanIntervalError").html(error);
                                }
                                break;
                        }
                    }
                });
            <% } %>

            $("#importBtn").on("click", function(e) {
             e.preventDefault();
             $("body").append("<div id='DialogLoader'></div>");
             $("#DialogLoader").load("<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=loadimportranges&servername=<%: HttpUtility.UrlEncode(Scanserver) %>", function() {
                 $("#DialogLoader").dialog({
                     maxHeight: $(window).height(),
                     modal: "true",
                     title: "Import",
                     width: "450px",
                     resizable: false,
                     close: function() {
                         $("#DialogLoader").dialog('destroy');
                         $("#DialogLoader").remove();
                     },
                     buttons: {
                         "OK": function() {
                             $("#importForm").submit();
                         },
                         "Cancel": function() {
                             $("#DialogLoader").dialog('destroy');
                             $("#DialogLoader").remove();
                         }
                     }
                 });
             });
            });


            $(document).on('click', '.checkenabled', function () {
                if ($(this).is(':checked')) {
                    $(this).closest('tr').find('.scannow').removeAttr('disabled');
                } else {
                    $(this).closest('tr').find('.scannow').attr('disabled', 'disabled');
                }
            });


            checkdisablescanning();

            $("#actaddscanningtarget tr:not(.dummy):last td:not(:last)").css("border-bottom", "1px solid rgb(228, 228, 228)");

            ldapConfigurationsFilter = setTimeout(function () {
                ReloadLdapConfigurations();
            }, 30000);
        });                                    //END DOC READY

        function scantimes(timeout,start,end) {
            if (timeout != "" && start != "" && end != "") {
                    $.post("<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx", { action: "getscantime", ipstart: start, ipend: end , timeout: timeout, servername: "<%: Scanserver %>" }, function (data) {
                    var dataarr = data.split(',');
                    if (dataarr[1] == "#FF0000") {
                        confirmmessage.confirm = "The estimated time frame to scan this ip range is: "+ dataarr[0] + " Are you sure you want to add this range?";
                    }else{
                        confirmmessage.confirm = undefined;
                    }
                    $("#scanTime").html("Estimated scan time: " + dataarr[0]);
                    $("#scanTimeEdit").html("Estimated scan time: " + dataarr[0]);
                    $("#scanTime").css('color', dataarr[1]);
                    $("#scanTimeEdit").css('color', dataarr[1]);
                });
            }

        }



        function checkdisablescanning() {
            var selector = $('#actaddscanningtarget').find("[name='chkEnabled']");

            selector.each(function () {
                if ($(this).is(':checked')) {
                    $(this).closest('tr').find('.scannow').removeAttr('disabled');
                } else {
                    $(this).closest('tr').find('.scannow').attr('disabled', 'disabled');
                }
            });
        }


        function UploadScanningText(event, ui) {
            //reload iframe
            $("#frfileupload iframe").attr("src", $("#frfileupload iframe").attr("src"));
        }


        function closeIframe(data) {

            if (data == "error: no file selected") {
                CustomAlert("please select file", "Error", "error");
                //reload iframe
                $("#frfileupload iframe").attr("src", $("#frfileupload iframe").attr("src"));
                $('#frfileupload iframe').contents().find('#btnOK').css("display", "none");
            } else if (data == "Error: during uploading script") {
                CustomAlert("error during uploading file", "Error", "error");
                //reload iframe
                $("#frfileupload iframe").attr("src", $("#frfileupload iframe").attr("src"));
                $('#frfileupload iframe').contents().find('#btnOK').css("display", "none");
            } else if (data == "Error: filesize exeeded") {
                CustomAlert("Max size exceeded(standard 4MB)", "Error", "error");
                $("#frfileupload iframe").attr("src", $("#frfileupload iframe").attr("src"));
                $('#frfileupload iframe').contents().find('#btnOK').css("display", "none");
            }
            else {
                var text = '';
                for (var i = 0; i < data["AddedRows"].length; i++) {
                    for (var j = 0; j < data["AddedRows"][i].length; j++) {
                        if (data["AddedRows"][i][j] != '') {
                            if (text != '') text += '\n';
                            text += data["AddedRows"][i][j];
                        }
                    }
                }
                $('#scanningtext').val(text);
                
                $('#frfileupload').dialog('close');
            }
        }


        // schedule recurring min/hr input
        var recurringMinutes = -999;
        $(document).on('click', '.chRecurring', function () {
            if ($(this).prop('checked')) {
                $(this).parent().parent().parent().parent().parent().prev().find('.scheduleDay').each(function () {
                    $(this).children().first().prop('checked', false);
                    $(this).children().first().attr('disabled', 'disabled');
                });
            }
            else {
                $(this).parent().parent().parent().parent().parent().prev().find('.scheduleDay').each(function () {
                    $(this).children().first().removeAttr('disabled');
                });
            }
        });
        $(document).on('focus', '#txtRecurringg', function () {
            recurringMinutes = $(this).val();
            if ($(this).parent().parent().parent().parent().parent().attr('id') != 'frmAddNewAssetGroup') {
                $(this).parent().append('<label id="yellowlabel" class="tooltip" style="margin-left: -118px; margin-top: 20px; padding: 3px; background-color: yellow; border: dashed 1px grey;">Press \'Enter\' to save</label>');
                this.select();
            }
        });
        $(document).on('focusout', '#txtRecurringg', function () {
            $('#yellowlabel').remove();
            if ($(this).data('entered') == '1') {
                $(this).data('entered', '0');
                recurringMinutes = -999;
            }
            else if (recurringMinutes != -999) {
                $(this).val(recurringMinutes);
                recurringMinutes = -999;
            }
        });
        
        var minRescanTimeout;
        var maxRescanTimeout;
        var rescanIntervalTimeout;
        
        $("#ipRangeTable thead tr th:nth-child(3)").click();

        $(window).resize(function () {
            $('.configblock, #actscanbar').css('width', '100%');
            if ($('.configblock').width() < $('#iprangeblockcontent').width()) $('.configblock, #actscanbar').css('width', $('#iprangeblockcontent').width() + 'px');
        });
        
        function MethodsScheduleCheck() {
            $.get('<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=scanmethodsstatus&server=<%: Scanserver %>', function (data) {
                data = JSON.parse(data);
                if (!data.Error) {
                    for (var i = 0; i < data.AddedRows.length; i++) {
                        var object = $('#actaddscanningtarget tbody tr[rel="' + data.AddedRows[i][0] + '"]').find('.uniInfo').filter(function() { return $(this).html() === data.AddedRows[i][1]; }).closest('tr');
                        if (data.AddedRows[i][0] === "4" || data.AddedRows[i][0] === "5" || data.AddedRows[i][0] === "6" || data.AddedRows[i][0] === "7" || data.AddedRows[i][0] === "8" || data.AddedRows[i][0] === "9" || data.AddedRows[i][0] === "12") {
                            object.find('.lastscanned').html(data.AddedRows[i][3]);
                            object.find('.scannowtd').html(data.AddedRows[i][2]);
                            object.find('.errortext').html(data.AddedRows[i][4]);
                        } else  {
                            if (object.not('.computerscanning') && object.closest('tr').not('.assetgroups') && object.closest('tr').not('.userscanning')) {
                                object.find('.lastscanned').html(data.AddedRows[i][3]);
                                object.find('.scannowtd').html(data.AddedRows[i][2]);
                                object.find('.errortext').html(data.AddedRows[i][4]);
                            }
                        }
                    }
                    
                    setTimeout(function () {
                        MethodsScheduleCheck();
                    }, 30000);
                }
                else {
                    setTimeout(function () {
                        MethodsScheduleCheck();
                    }, 30000);
                }
            });
        }

        $(document).on('keydown', '.verror', function (event) {
            $(event.target).removeClass("verror");
        });

        $(document).on('click', '.addscanningtarget', function (event) {
            event.preventDefault();
            StandardDialog($(this).attr("href"), "Add Scanning Target", function (newdata) {
                $(".ui-dialog-buttonpane .verror").remove();
                var selectvalue = parseInt($('#ScanningTarget option:selected').val());
                if (selectvalue ===  <%: (int)LS.Enums.ScanningTargetType.Azure %>) {
                    var target = $("#Target");
                    var targetValue = $.trim(target.val());
                    target.removeClass("verror");

                    if (!isValidGuid(targetValue)) {
                        $(".ui-dialog-buttonpane").prepend("<div style='float: left;' class='verror' data-cy='errormessage'> <span class='rred'>Subscription ID must be a GUID (format xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx).</span><br></div>");
                        target.addClass("verror");
                        return false;
                    }
                }

                if (selectvalue ===  <%: (int)LS.Enums.ScanningTargetType.Intune %>) {
                    var intuneUsername = $("#username");
                    var usernameValue = $.trim(intuneUsername.val());
                    var intuneAppId = $("#applicationId");
                    var appIdValue = $.trim(intuneAppId.val());
                    intuneUsername.removeClass("verror");
                    intuneAppId.removeClass("verror");

                    if (!isValidEmail(usernameValue)) {
                        $(".ui-dialog-buttonpane").prepend("<div style='float: left;' class='verror' data-cy='errormessage'> <span class='rred'>Username must be an email address.</span><br></div>");
                        intuneUsername.addClass("verror");
                        return false;
                    }

                    if (!isValidGuid(appIdValue)) {
                        $(".ui-dialog-buttonpane").prepend("<div style='float: left;' class='verror' data-cy='errormessage'> <span class='rred'>Application ID must be a GUID (format xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx).</span><br></div>");
                        intuneAppId.addClass("verror");
                        return false;
                    }
                }

                if (selectvalue === <%: (int)LS.Enums.ScanningTargetType.AirWatch %> ||
                    selectvalue === <%: (int)LS.Enums.ScanningTargetType.ChromeOs %>) {
                    var credname = $('#credname');
                    credname.removeClass("verror");
                }

                if (selectvalue ===  <%: (int)LS.Enums.ScanningTargetType.Sccm %>) {
                    var sccmServername = $("#Sccmserver");
                    sccmServername.removeClass("verror");
                    var credname = $('#credname');
                    credname.removeClass("verror");
                }

                if (selectvalue ===  <%: (int)LS.Enums.ScanningTargetType.Aws %>) {
                    if (document.getElementById("newAwsCredential").checked) {
                        var credname = $('#awscredname');
                        var crednameValue = $.trim(credname.val());
                        var accesskey = $('#accesskey');
                        var accesskeyValue = $.trim(accesskey.val());
                        var secretkey = $('#secretkey');
                        var secretkeyValue = $.trim(secretkey.val());

                        if (crednameValue === "")
                            credname.addClass('verror');
                        else
                            credname.removeClass('verror');
                        if (accesskeyValue === "")
                            accesskey.addClass('verror');
                        else
                            accesskey.removeClass('verror');
                        if (secretkeyValue === "")
                            secretkey.addClass('verror');
                        else
                            secretkey.removeClass('verror');
                    }
                }

                if (selectvalue === <%: (int)LS.Enums.ScanningTargetType.Office365V2 %>
                    || selectvalue === <%: (int)LS.Enums.ScanningTargetType.IntuneV2 %>
                    || selectvalue === <%: (int)LS.Enums.ScanningTargetType.Office365 %>) {
                    var credname = $('#microsoftcloudservicecredentialname');
                    var applicationId = $('#microsoftcloudserviceapplicationid');
                    var directoryId = $('#microsoftcloudservicedirectoryid');
                    var certificateThumbprint = $('#microsoftcloudservicecertificatethumbprint');

                    credname.removeClass('verror');
                    applicationId.removeClass('verror');
                    directoryId.removeClass('verror');
                    certificateThumbprint.removeClass('verror');
                }

                var data = JSON.parse(newdata);

                if (data.Error) {
                    $.each(data.ReturnValues, function (key, value) {
                        $('#addscanningtargetfrm #' + key).addClass('verror');
                    });

                    if (data.Emsg === "<%: LS.Utility.Constants.CredentialNameIsAlreadyInUseError %>"
                        || data.Emsg === "<%: LS.Utility.Constants.CredentialNameMaxLengthError %>"
                        || data.Emsg === "<%: LS.Utility.Constants.NoSpecialSignsError %>") {
                        credname.addClass('verror');
                    }

                    if (data.Emsg === "<%: LS.Utility.Constants.ApplicationIdFormatError %>") {
                        applicationId.addClass('verror');
                    }

                    if (data.Emsg === "<%: LS.Utility.Constants.DirectoryIdFormatError %>") {
                        directoryId.addClass('verror');
                    }

                    if (data.Emsg === "<%: LS.Utility.Constants.CertificateThumbprintLengthError %>") {
                        certificateThumbprint.addClass('verror');
                    }

                    if (data.Emsg === "<%: LS.Utility.Constants.NoSpecialSignsExtendedError %>") {
                        accesskey.addClass('verror');
                    }

                    if ($('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').length > 0) $('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').html($('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').html() + '<span class="rred">' + data.Emsg + '</span>');
                    else $('#DialogLoader').parent().find('.ui-dialog-buttonpane').prepend('<div class="verror" style="float: left;" data-cy="errormessage"><span class="rred">' + data.Emsg + '</span><br></div>');
                    return false;
                }
                else {
                    ReloadScanningTargets();
                }
            }, undefined, undefined, confirmmessage,
                {
                    preSubmitCheck: function () {
                        var value = "";
                        var count = 0;
                        $("[name=OUFilter]").each(function () {
                            value += $(this).val() + "$";
                            count++;
                        });
                        if (count == 0) {
                            $("[name=ous]").val("");
                        } else {
                            $("[name=ous]").val(value);
                        }

                        var value = "";
                        var count = 0;
                        $("[name=SiteFilter]").each(function () {
                            value += $(this).val() + "$";
                            count++;
                        });
                        if (count == 0) {
                            $("[name=sites]").val("");
                        } else {
                            $("[name=sites]").val(value);
                        }

                        var value = "";
                        var count = 0;
                        $("[name=ResourceGroupFilter]").each(function () {
                            value += $(this).val() + "$";
                            count++;
                        });
                        if (count == 0) {
                            $("[name=resourcegroups]").val("");
                        } else {
                            $("[name=resourcegroups]").val(value);
                        }

                        return true;
                    }
                });
        });


        $(document).on('click', '.actEditScanTarget', function (event) {
            event.preventDefault();
            var type = $(this).closest('tr').attr('rel');
            var selectorTarget = $(this).closest('tr').find('.Targets');
            var selectorenabled = $(this).closest('tr').find('.checkenabled');
            var selectorDescription = $(this).closest('tr').find('.Description');
            var selectorUniInfo = $(this).closest('tr').find('.uniInfo');
            var selectorEdit = $(this).closest('tr').find('.editlinkrenew');
            var icontd = $(this).closest('tr').find('td.awsicon img');
            if (type === '<%: (int)LS.Enums.ScanningTargetType.AssetType %>') {
                icontd = $(this).closest('tr').find('td.assettypeicon img');
            }
            var selectorOptions = "";
            if ($(this).closest('tr').find('.ShowIPOptions').length != 0) {
                selectorOptions = $(this).closest('tr').find('.ShowIPOptions');
            } else {
                selectorOptions = $(this).closest('tr').find('.ShowAssetGroupOptions');
            }
            var srcOptions = selectorOptions.attr('href');
            var selectorSchedules = "";
            if ($(this).closest('tr').find('.ShowIPSchedule').length != 0) {
                 selectorSchedules = $(this).closest('tr').find('.ShowIPSchedule');
            } else if ($(this).closest('tr').find('.ShowAwsSchedule').length != 0) {
                selectorSchedules = $(this).closest('tr').find('.ShowAwsSchedule');
            } else if ($(this).closest('tr').find('.ShowOffice365V2Schedule').length != 0) {
                selectorSchedules = $(this).closest('tr').find('.ShowOffice365V2Schedule');
            } else if ($(this).closest('tr').find('.ShowOffice365Schedule').length != 0) {
                selectorSchedules = $(this).closest('tr').find('.ShowOffice365Schedule');
            } else if ($(this).closest('tr').find('.ShowAzureSchedule').length != 0) {
                selectorSchedules = $(this).closest('tr').find('.ShowAzureSchedule');
            } else if ($(this).closest('tr').find('.ShowIntuneSchedule').length != 0) {
                selectorSchedules = $(this).closest('tr').find('.ShowIntuneSchedule');
            } else if ($(this).closest('tr').find('.ShowIntuneV2Schedule').length != 0) {
                selectorSchedules = $(this).closest('tr').find('.ShowIntuneV2Schedule');
            }else if ($(this).closest('tr').find('.ShowChromeOsSchedule').length != 0) {
                selectorSchedules = $(this).closest('tr').find('.ShowChromeOsSchedule');
            }else if ($(this).closest('tr').find('.ShowAirWatchSchedule').length != 0) {
                selectorSchedules = $(this).closest('tr').find('.ShowAirWatchSchedule');
            }else if ($(this).closest('tr').find('.ShowSccmSchedule').length != 0) {
                selectorSchedules = $(this).closest('tr').find('.ShowSccmSchedule');
            }
            else {
                 selectorSchedules = $(this).closest('tr').find('.ShowAssetGroupSchedule');
            }
            var srcSchedules = selectorSchedules.attr('href');

            StandardDialog($(this).attr("href"), "Edit Scanning Target", function (data) {
                $(".ui-dialog-buttonpane .verror").remove();
                if (type === '<%: (int)LS.Enums.ScanningTargetType.Azure %>') {
                    var target = $("#editAzureTarget");
                    target.removeClass("verror");
                    var targetValue = $.trim(target.val());

                    if (!isValidGuid(targetValue)) {
                        $(".ui-dialog-buttonpane").prepend("<div style='float: left;' class='verror' data-cy='errormessage'> <span class='rred'>Subscription ID must be a GUID (format xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx).</span><br></div>");
                        target.addClass("verror");
                        return false;
                    }
                }

                if (type === '<%: (int)LS.Enums.ScanningTargetType.Aws %>') {

                    if (document.getElementById("editNewAwsCredential").checked) {
                        var credname = $('#editcredname');
                        var crednameValue = $.trim(credname.val());
                        var accesskey = $('#editaccesskey');
                        var accesskeyValue = $.trim(accesskey.val());
                        var secretkey = $('#editsecretkey');
                        var secretkeyValue = $.trim(secretkey.val());

                        if (crednameValue === "")
                            credname.addClass('verror');
                        else
                            credname.removeClass('verror');
                        if (accesskeyValue === "")
                            accesskey.addClass('verror');
                        else
                            accesskey.removeClass('verror');
                        if (secretkeyValue === "")
                            secretkey.addClass('verror');
                        else
                            secretkey.removeClass('verror');
                    }
                }

                var r = $.parseJSON(data);
                if (r.Error) {
                    $(".ui-dialog-buttonpane").prepend("<div style='float: left;' class='verror' data-cy='errormessage'>  <span class='rred'>Error while saving:<br /> " + r.Emsg + "</span><br></div>");
                    return false;
                }
                $(selectorTarget).html(r.AddedRows[0][0]);
                $(selectorDescription).html(r.AddedRows[0][1]);


                if (type === '<%: (int)LS.Enums.ScanningTargetType.Aws %>') icontd.attr('src', '<%: LS.General.PathPrefix() %>images/' + r.AddedRows[0][5]);                
                else if (type === '<%: (int)LS.Enums.ScanningTargetType.AssetType %>') icontd.attr('src', '<%: LS.General.PathPrefix() %>images/' + r.AddedRows[0][5]);
                else if (type !== '<%: (int)LS.Enums.ScanningTargetType.AzureAd %>' && type !== '<%: (int)LS.Enums.ScanningTargetType.Azure %>' && type !== '<%: (int)LS.Enums.ScanningTargetType.Intune %>' && type !== '<%: (int)LS.Enums.ScanningTargetType.ChromeOs %>' && type !== '<%: (int)LS.Enums.ScanningTargetType.AirWatch %>' && type !== '<%: (int)LS.Enums.ScanningTargetType.Sccm %>') $(selectorUniInfo).html(r.AddedRows[0][2]);
                else if (type !== 13 && type !== 14 && type !== 15 && type !== 16 && type !== 17 && type !== 18) $(selectorUniInfo).html(r.AddedRows[0][2]);
                if (r.AddedRows[0][3] != "") {
                    $(selectorEdit).html(r.AddedRows[0][3]);
                }
                if (r.AddedRows[0][4] == "1") {
                    $(selectorenabled).prop("checked", true);
                } else {
                    $(selectorenabled).prop("checked", false);
                }
                checkdisablescanning();
                if (selectorOptions.parent().find(".ShowOptions").length != 0) {
                    var closeShowOptions = selectorOptions.parent().find(".ShowOptions");
                    if (closeShowOptions.parent().find(".ShowOptions").length == 0) $(this).parent().append("<div class='ShowOptions'></div>");
                    else if($.trim(closeShowOptions.html()) !== '') closeShowOptions.load(srcOptions);
                }

                if (selectorSchedules.parent().find(".ShowSchedule").length != 0) {
                    var closeShowSchedule = selectorSchedules.parent().find(".ShowSchedule");
                    if (closeShowSchedule.parent().find(".ShowSchedule").length == 0) $(this).parent().append("<div class='ShowSchedule'></div>");
                    else if($.trim(closeShowSchedule.html()) !== '') {
                        closeShowSchedule.load(srcSchedules, function () {
                            if ($(this).find('#chRecurring').prop('checked')) {
                                $(this).find('#chRecurring').parent().parent().parent().parent().parent().prev().find('.scheduleDay').each(function () {
                                    $(this).children().first().prop('checked', false);
                                    $(this).children().first().attr('disabled', 'disabled');
                                });
                            }
                        });
                    }
                }
                confirmmessage = { confirm: undefined };

                return true;
            }, undefined, undefined, confirmmessage,
            {
                preSubmitCheck: function () {
                    var value = "";
                    var count = 0;
                    $("[name=OUFilter]").each(function () {
                        value += $(this).val() + "$";
                        count++;
                    });
                    if (count == 0) {
                        $("[name=ous]").val("");
                    } else {
                        $("[name=ous]").val(value);
                    }

                    var value = "";
                    var count = 0;
                    $("[name=SiteFilter]").each(function () {
                        value += $(this).val() + "$";
                        count++;
                    });
                    if (count == 0) {
                        $("[name=sites]").val("");
                    } else {
                        $("[name=sites]").val(value);
                    }

                    var value = "";
                    var count = 0;

                    return true;
                }
            });
        });

        function isValidGuid(guid) {
            return /^[0-9a-fA-F]{8}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{12}$/.test(guid);
        }

        $(document).on('click', '#scanNowList', function () {
            if ($('#scanninglist').css('display') == 'block') $('#scanninglist').hide();
            else $('#scanninglist').slideDown("fast");
        });

        $(document).on('click', '.arrowmenu', function (e) { e.stopPropagation(); });
        $(document).on('click', '.arrowmenu ul', function () {
            $('#scanninglist').hide();
        });

        $(document).on('click', function (e) {
            if (e.target.id != 'scanNowList' && !$(e.target).hasClass('arrowmenu')) $('#scanninglist').hide();
        });
        $(window).scroll(function () { $('#scanninglist').hide(); });
        $(document).on('click', '#scanninglist li', function () {
        <% if (license.AboveAssetLimit(licensedAssets)) { %>
            proceed = 0;
            CustomAlert("<div style='display:block;float:right;'>This installation's licensed asset limit has been reached. Your Ralvorix license is limited to <%: cachedLicense.Assets %> assets.<br>To resume scanning assets, please upgrade your license.<br>You can request an upgrade via <a href=\'http://www.product.example/purchase.aspx'>this page</a><br>or contact our sales team directly via <a href='mailto:sales@product.example?subject=Asset%20limit%20reached%20-%20upgrade%20quote%20request'>sales@product.example</a></div>", 'Licensed asset limit reached', '');    
        <% } else { %>
            var source = "";
            var scanid = $(this).attr('id');
            var isFeatureGated = false;
            var accessToFeatures = <%: cachedLicense.HasAccessToFeatures().ToString().ToLowerInvariant() %>;
            switch (scanid) {
            case "ActiveScanning":
                source="ScanningServerActions.aspx?action=scanactivescanning&Servername=<%: Scanserver %>";
                break;
            case "Workgroupscanning":
                source="ScanningServerActions.aspx?action=scanworkgroup&Servername=<%: Scanserver %>";
                break;
            case "IPRangeScanning":
                source="ScanningServerActions.aspx?action=scaniprange&Servername=<%: Scanserver %>";
                break;
            case "AssetGroupScanning":
                source="ScanningServerActions.aspx?action=scanassetgroup&Servername=<%: Scanserver %>";
                break;
            case "AssetTypeScanning":
                source="ScanningServerActions.aspx?action=scanassettype&Servername=<%: Scanserver %>";
                break;
            case "AssetReportScanning":
                source="ScanningServerActions.aspx?action=scanassetreport&Servername=<%: Scanserver %>";
                break;
            case "WindowsComputerScanning":
                source="ScanningServerActions.aspx?action=scanwindowscomputer&Servername=<%: Scanserver %>";
                break;
            case "ADComputerPathScanning":
                source="ScanningServerActions.aspx?action=scancomputerpath&Servername=<%: Scanserver %>";
                break;
            case "ADUserPathScanning":
                source="ScanningServerActions.aspx?action=scanuserpath&Servername=<%: Scanserver %>";
                break;
            case "EventlogComputerScanning":
                source="ScanningServerActions.aspx?action=scaneventlogcomputer&Servername=<%: Scanserver %>";
                break;
            case "EventlogADPathScanning":
                source="ScanningServerActions.aspx?action=scaneventlogpath&Servername=<%: Scanserver %>";
                break;
            case "AwsScanning":
                source = "ScanningServerActions.aspx?action=scanspecificassettype&Servername=<%: Scanserver %>&Assettype=aws";
                isFeatureGated = true;
                break;
            case "AzureScanning":
                source = "ScanningServerActions.aspx?action=scanspecificassettype&Servername=<%: Scanserver %>&Assettype=azure";
                isFeatureGated = true;
                break;
            case "AzureAdScanning":
                source = "ScanningServerActions.aspx?action=scanspecificassettype&Servername=<%: Scanserver %>&Assettype=azureAd";
                isFeatureGated = true;
                break;
            case "IntuneScanning":
                source = "ScanningServerActions.aspx?action=scanspecificassettype&Servername=<%: Scanserver %>&Assettype=intune";
                isFeatureGated = true;
                    break;
            case "IntuneV2Scanning":
                source = "ScanningServerActions.aspx?action=scanspecificassettype&Servername=<%: Scanserver %>&Assettype=intuneV2";
                isFeatureGated = true;
                break;
            case "office365Scanning":
                source= "ScanningServerActions.aspx?action=scanspecificassettype&Servername=<%: Scanserver %>&Assettype=office";
                isFeatureGated = true;
                break;
            case "office365V2Scanning":
                source = "ScanningServerActions.aspx?action=scanspecificassettype&Servername=<%: Scanserver %>&Assettype=officeV2";
                isFeatureGated = true;
                break;
            case "ChromeOsScanning":
                source= "ScanningServerActions.aspx?action=scanspecificassettype&Servername=<%: Scanserver %>&Assettype=chromeos";
                isFeatureGated = true;
                    break;
            case "AirWatchScanning":
                source= "ScanningServerActions.aspx?action=scanspecificassettype&Servername=<%: Scanserver %>&Assettype=airwatch";
                isFeatureGated = true;
                    break;
            case "SccmScanning":
                source= "ScanningServerActions.aspx?action=scanspecificassettype&Servername=<%: Scanserver %>&Assettype=sccm";
                isFeatureGated = true;
                break;
            }

            //LAN-2262 Feature gating - Prevent the user from triggering scans
            if (isFeatureGated && !accessToFeatures) {
                proceed = 0;
                <%
                    licenseBytes = System.Text.Encoding.UTF8.GetBytes("pid=" + license.OrderReference + "&email=" + license.Orderedby + "&licensetype=" + license.Edition + "&assetlimit=" + license.Assets + "&assetcount=" + ((System.Collections.Generic.Dictionary<string, object>)LS.User.Current().SessionObjects)["assetcount"]);
                    licenseData = Convert.ToBase64String(licenseBytes);
                %>
                CustomAlert(
                    "<div style='display:block;float:right;'>This feature is disabled for your license type.<br>Learn how you can <a href=\"https://www.product.example/release-overview/?data=<%: licenseData %>\" target=\"_blank\"><b style='color:#FF8A00;'>enable this feature</b></a>.",
                    'License warning',
                    '');
            } else {         
                $.post(source, function (data) {
                    //UI action
                    var dat = JSON.parse(data);
                    if (dat.Error) {
                        CustomAlert(dat.Emsg, "Error", "error");
                    }
                    else {
                        switch (scanid) {
                            case "ActiveScanning":
                                $.each($('.activescanningnow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.activescanningenabled').find('input').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                            break;
                            case "Workgroupscanning":
                                $.each($('.workgroupnow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.workgroupscanningenabled').find('input').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                            break;
                            case "IPRangeScanning":
                                $.each($('.iprangenow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.iprangescanningenabled').find('input').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                            break;
                            case "AssetGroupScanning":
                                $.each($('.assetgroupnow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.assetgroupscanningenabled').find('input').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                            break;
                            case "AssetTypeScanning":
                                $.each($('.assettypenow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.assettypescanningenabled').find('input').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                            break;
                            case "AssetReportScanning":
                                $.each($('.assetreportnow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.assetreportscanningenabled').find('input').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                            break;
                            case "WindowsComputerScanning":
                                $.each($('.windowscomputernow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.windowscomputerscanningenabled').find('input').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                            break;
                            case "ADComputerPathScanning":
                                $.each($('.adcomputerpathnow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.adcomputerpathenabled').find('input').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                            break;
                            case "ADUserPathScanning":
                                $.each($('.aduserpathnow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.aduserpathscanningenabled').find('input').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                            break;
                            case "EventlogComputerScanning":
                                $.each($('.eventlogcomputernow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.eventlogcomputerscanningenabled').find('input').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                            break;
                            case "EventlogADPathScanning":
                                $.each($('.eventlogadpathnow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.eventlogadpathscanningenabled').find('input').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                            break;
                            case "ChromeOsScanning":
                                $.each($('.chromeosnow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.checkenabled').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                                break;
                            case "AirWatchScanning":
                                $.each($('.airwatchnow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.checkenabled').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                                break;
                            case "SccmScanning":
                                $.each($('.sccmnow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.checkenabled').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                                break;
                            case "IntuneV2Scanning":
                                $.each($('.intunev2now'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.checkenabled').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                                break;
                            case "Office365V2Scanning":
                                $.each($('.office365v2now'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.checkenabled').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                                break;
                            case "AzureAdScanning":
                                $.each($('.azureadnow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.checkenabled').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                                break;
                            case "IntuneScanning":
                                $.each($('.intune365now'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.checkenabled').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                                break;
                            case "Office365Scanning":
                                $.each($('.office365now'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.checkenabled').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                                break;
                            case "AzureScanning":
                                $.each($('.azurenow'), function () {
                                    var selector = $(this);
                                    if ($(this).parent().find('.checkenabled').prop('checked') == true) {
                                        selector.html('<span class="lastScan" >In scanning queue</span>');
                                    }
                                });
                                break;
                        }
                        
                        MethodsScheduleCheck();

                        CustomAlert("Targets added to the scanning queue.", "", "info");
                    }    
                });
            }
        <% } %> 
    });

    $(document).on("click",".editPrefDomainController", function(e) {
        e.preventDefault();
        var id = $(this).parents().eq(1).find("td[axis='id']").html();
        StandardDialog("ScanningServerActions.aspx?action=EditPreferredDomainController&Servername=<%: HttpUtility.UrlEncode(Scanserver) %>&id="+id, "Edit Prefered Domain Controller",function (data) {
            var r = $.parseJSON(data);
            if (r.Error) {
                $(".ui-dialog-buttonpane .verror").remove();
                $(".ui-dialog-buttonpane").prepend("<div style='float: left;' class='verror' data-cy='errormessage'>  <span class='rred'>Error while saving:<br /> " + r.Emsg + "</span><br></div>");

                return false;
            } else {
                var row = $("#preferedDomainControllers tr").filter(function() {
                            if ($(this).find("td[axis='id']").html() == r.AddedRows[0][0]) return true;
                            return false;
                        });
                row.find("td[axis='dns']").html(r.AddedRows[0][1]);
                row.find("td[axis='netbios']").html(r.AddedRows[0][2]);
            }
        });
    });

    $(document).on('click', '.actDelScanTarget', function (e) {
        e.preventDefault();
        var row = new Object();
        var element = $(this).closest('tr');
        $(this).closest('tr').find('td').each(function() {
            if($(this).attr('axis') != undefined) row[$(this).attr('axis')] = $(this).html();
        });
        CustomConfirmdialog('Are you sure you want to delete this scanning target?' + ($(this).closest('tr').attr('rel') === '<%: (int)LS.Enums.ScanningTargetType.AzureAd %>' || $(this).closest('tr').attr('rel') === '<%: (int)LS.Enums.ScanningTargetType.Intune %>' || $(this).closest('tr').attr('rel') === '<%: (int)LS.Enums.ScanningTargetType.ChromeOs %>' || $(this).closest('tr').attr('rel') === '<%: (int)LS.Enums.ScanningTargetType.Sccm %>' ? '<br/>This will also delete the associated credential.' : ''), function (data) {
            if (data) {
                $.post('<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=actDelScanTarget&Servername=<%: HttpUtility.UrlEncode(Scanserver) %>', row, function (data) {
                    ReloadScanningTargets();
                }).fail(function (data) {
                    CustomAlert("An error occurred while removing this row.", "Error", "error");
                });
            }
            else return false;
        });
    });
    
    $(document).on('click', '#actaddscanningtarget .checkenabled', function () {
        var element = $(this);
        $.post('<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=CHKactaddscanningtarget&ScanServer=<%: HttpUtility.UrlEncode(Scanserver) %>', {TargetName: element.parent().parent().find('td[axis="TargetName"]').html(), Enabled: (element.prop('checked') ? '1' : '0'), UniqueInfo: element.parent().parent().find('td[axis="UniqueInfo"]').html()}, function (data) {
        }).fail(function (data) {
            CustomAlert("An error occurred.", "Error", "error");
        });
    });

    $(document).on('keyup', '#actaddscanningtarget input', function() {
        clearTimeout(scantargetfilter);
        var filtercol = $(this);
        targetspage = 0;
        scantargetfilter = setTimeout(function() {
            ReloadScanningTargets(filtercol);
        }, 700);
    });
    
    $(document).on('change', '#actaddscanningtarget select', function() {
        clearTimeout(scantargetfilter);
        var filtercol = $(this);
        targetspage = 0;
        scantargetfilter = setTimeout(function() {
            ReloadScanningTargets(filtercol);
        }, 700);
    });
    
    function ReloadScanningTargets(input) {
        ShowLoading();
        $('#scanningtargetsdiv').load('<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningTargets.aspx?Server=<%: HttpUtility.UrlEncode(Scanserver) %>&f1=' + encodeURI($('#scanningtargetfilter1').val()) + '&f2=' + encodeURI($('#scanningtargetfilter2').val()) + '&f3=' + encodeURI($('#scanningtargetfilter3').val()) + '&f4=' + encodeURI($('#scanningtargetfilter4').val()) + '&sel=' + (input === undefined ? '-1' : encodeURI(input.attr('rel'))) + '&page=' + encodeURI(targetspage) + '&sort=' + encodeURI(targetssort) + '&order=' + encodeURI(targetsorder), function() {
            $('.prevtargetpage').removeAttr('disabled');
            $('.nexttargettpage').removeAttr('disabled');
            HideLoading();
        });
        $('#actaddscanningtarget .ShowIPSchedule').html("<img width='9' height='9' src='<%: LS.General.PathPrefix() %>images/collapse.gif' style='padding-top:1px'\/>&nbsp;Hide schedule");
        $('.expandschedules').html('<img width="10" height="10" style="padding-top:2px" src="<%: LS.General.PathPrefix() %>images/cal.png">&nbsp;Expand All Schedules');
        $('.expandoptions').html('<img width="10" height="10" style="padding-top:2px" src="<%: LS.General.PathPrefix() %>images/cal.png">&nbsp;Expand All Options');
    }

    $(document).on('click', '.prevtargetpage', function(e) {
        e.preventDefault();
        if($(this).attr('disabled') != 'disabled') {
            $('.prevtargetpage').attr('disabled', 'disabled');
            $('.nexttargettpage').attr('disabled', 'disabled');
            targetspage--;
            clearTimeout(scantargetfilter);
            scantargetfilter = setTimeout(function() {
                ReloadScanningTargets();
            }, 100);
        }
    });
    
    $(document).on('click', '.nexttargettpage', function(e) {
        e.preventDefault();
        if($(this).attr('disabled') != 'disabled') {
            $('.prevtargetpage').attr('disabled', 'disabled');
            $('.nexttargettpage').attr('disabled', 'disabled');
            targetspage++;
            clearTimeout(scantargetfilter);
            scantargetfilter = setTimeout(function() {
                ReloadScanningTargets();
            }, 100);
        }
    });

    $(document).on('click', '.targetssortrow th', function() {
        var rel = $(this).attr('rel');
        if(rel != undefined && rel != '') {
            if(rel == targetssort) {
                if(targetsorder === 'asc') targetsorder = 'desc';
                else targetsorder = 'asc';
            }
            else {
                if(rel != 6 && rel != 5) targetsorder = 'asc';
                else targetsorder = 'desc';
            }
            targetssort = rel;
            ReloadScanningTargets();
        }
    });
 
    function ShowLoading() {
        $("#loadingDialog").show();
        $("#loadingDialog2").show();
    }
    function HideLoading() {
        $("#loadingDialog").hide();
        $("#loadingDialog2").hide();
    }

    $(document).on("click", "#addScanningExclusionBtn" ,function(e) {
        e.preventDefault();
        StandardDialog("<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=acteditexclusion&Servername=<%: HttpUtility.UrlEncode(Scanserver) %>", "Add exclusion", function (data) {
            var json = $.parseJSON(data);
            if(!json.Error) {
                ReloadExclusions();
            } else {
                $('.verror').html('');
                if ($('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').length > 0) $('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').html($('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').html() + '<span class="rred">' + json.Emsg + '</span>');
                else $('#DialogLoader').parent().find('.ui-dialog-buttonpane').prepend('<div class="verror" style="float: left;" data-cy="errormessage"><span class="rred">' + json.Emsg + '</span><br></div>');
                return false;
            }
        });
    });

    $(document).on('click', '.changeExclusionServers', function(e) {
        e.preventDefault();
        var row = $(this).closest('tr');
         StandardDialog("<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=changeExclusionServers&type=" + $(this).attr('data-type') + "&target=" + encodeURIComponent(row.find('td[axis="Type"]').text()), "Change exclusion scanservers for " + row.find('td[axis="Type"]').html(), function (data) {
            var json = $.parseJSON(data);
            if(!json.Error) {
                ReloadExclusions();
            } else {
                $('.verror').html('');
                if ($('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').length > 0) $('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').html($('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').html() + '<span class="rred">' + json.Emsg + '</span>');
                else $('#DialogLoader').parent().find('.ui-dialog-buttonpane').prepend('<div class="verror" style="float: left;" data-cy="errormessage"><span class="rred">' + json.Emsg + '</span><br></div>');
                return false;
            }
        });
    });

    $(document).on('click', '.delExclude', function(e) {
        e.preventDefault();
        var row = $(this).closest('tr');
         StandardDialog("<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=delExclude&Servername=<%: HttpUtility.UrlEncode(Scanserver) %>&type=" + $(this).attr('data-type') + "&target=" + encodeURIComponent(row.find('td[axis="Type"]').text()) + "&eventid=" + encodeURIComponent(row.find('td[axis="eventid"]').html()), "Delete scanning exclusion for " + row.find('td[axis="Type"]').html(), function (data) {
            var json = $.parseJSON(data);
            if(!json.Error) {
                ReloadExclusions();
            } else {
                $('.verror').html('');
                if ($('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').length > 0) $('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').html($('#DialogLoader').parent().find('.ui-dialog-buttonpane .verror').html() + '<span class="rred">' + json.Emsg + '</span>');
                else $('#DialogLoader').parent().find('.ui-dialog-buttonpane').prepend('<div class="verror" style="float: left;" data-cy="errormessage"><span class="rred">' + json.Emsg + '</span><br></div>');
                return false;
            }
        });
    });

        function doesHrefContainFeatureGatedScanningType(href) {
            for (var i = 0; i < featureGatedScanningTypes.length; i++) {
                if (href.indexOf("type=" + featureGatedScanningTypes[i]) > -1) {
                    return true;
                }
            }

            return false;
        }

        function ReloadExclusions(input) {
            ShowLoading();
            $('#exclusionsWrapper').load('<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningExclusions.aspx?Server=<%: HttpUtility.UrlEncode(Scanserver) %>&type=' + encodeURI($('#exclusionsfilter1').val()) + '&exclude=' + encodeURI($('#exclusionsfilter2').val()) + '&reason=' + encodeURI($('#exclusionsfilter3').val()) + '&comments=' + encodeURI($('#exclusionsfilter4').val()) + '&sel=' + (input === undefined ? '-1' : encodeURI(input.attr('rel'))) + '&page=' + encodeURI(exclusionspage) + '&sort=' + encodeURI(exclusionssort) + '&order=' + encodeURI(exclusionsorder), function () {
                $('.prevexclusionspage').removeAttr('disabled');
                $('.nextexclusionstpage').removeAttr('disabled');
                HideLoading();
            });
        }

        $(document).on('click', '.prevexclusionspage', function (e) {
            e.preventDefault();
            if ($(this).attr('disabled') != 'disabled') {
                $('.prevexclusionspage').attr('disabled', 'disabled');
                $('.nextexclusionstpage').attr('disabled', 'disabled');
                exclusionspage--;
                clearTimeout(exclusionsfilter);
                exclusionsfilter = setTimeout(function () {
                    ReloadExclusions();
                }, 100);
            }
        });

        $(document).on('click', '.nextexclusionspage', function (e) {
            e.preventDefault();
            if ($(this).attr('disabled') != 'disabled') {
                $('.prevexclusionspage').attr('disabled', 'disabled');
                $('.nextexclusionstpage').attr('disabled', 'disabled');
                exclusionspage++;
                clearTimeout(exclusionsfilter);
                exclusionsfilter = setTimeout(function () {
                    ReloadExclusions();
                }, 100);
            }
        });

        $(document).on('click', '.exclusionssortrow', function () {
            var rel = $(this).attr('rel');
            if (rel != undefined && rel != '') {
                if (rel == exclusionssort) {
                    if (exclusionsorder === 'asc') exclusionsorder = 'desc';
                    else exclusionsorder = 'asc';
                }
                else {
                    exclusionsorder = 'desc';
                }
                exclusionssort = rel;
                ReloadExclusions();
            }
        });

        $(document).on('keyup', '#acteditexclusion input', function () {
            clearTimeout(exclusionsfilter);
            var filtercol = $(this);
            exclusionspage = 0;
            exclusionsfilter = setTimeout(function () {
                ReloadExclusions(filtercol);
            }, 700);
        });

        $(document).on('change', '#acteditexclusion select', function () {
            clearTimeout(exclusionsfilter);
            var filtercol = $(this);
            exclusionspage = 0;
            exclusionsfilter = setTimeout(function () {
                ReloadExclusions(filtercol);
            }, 700);
        });

        $(document).on('click', '#editNewAwsCredential', function () {
            $('#editcredname').prop('disabled', false);
            $('#editaccesskey').prop('disabled', false);
            $('#editsecretkey').prop('disabled', false);
        });

        $(document).on('click', '#editExistingAwsCredential', function () {
            $('#editcredname').prop('disabled', true);
            $('#editaccesskey').prop('disabled', true);
            $('#editsecretkey').prop('disabled', true);
        });

        /* LDAP - start */

        function ReloadLdapConfigurations(input, userActionPerformed) {
            clearTimeout(ldapConfigurationsFilter);
            if (userActionPerformed) ShowLoading();

            let inputSelected = input;
            if (inputSelected === undefined) {
                inputSelected = $('#ldapConfigurationsTable input:focus');
            }

            $('#ldapconfigurationsdiv').load('<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/LdapConfigurations.aspx?Server=<%: HttpUtility.UrlEncode(Scanserver) %>' +
                '&description=' + encodeURI($('#ldapConfigurationsDescriptionFilter').val()) +
                '&dns=' + encodeURI($('#ldapConfigurationsDnsFilter').val()) +
                '&netbios=' + encodeURI($('#ldapConfigurationsNetbiosFilter').val()) +
                '&ldap=' + encodeURI($('#ldapConfigurationsLdapFilter').val()) +
                '&ldaps=' + encodeURI($('#ldapConfigurationsLdapsFilter').val()) +
                '&sel=' + (inputSelected === undefined ? '-1' : encodeURI(inputSelected.attr('id'))) +
                '&sort=' + encodeURI(ldapConfigurationsSort) +
                '&order=' + encodeURI(ldapConfigurationsOrder),
                function () {
                    HideLoading();
                    ldapConfigurationsFilter = setTimeout(function () {
                        ReloadLdapConfigurations();
                    }, 30000);
                }
            );
        }

        $(document).on('click', '#ldapConfigurationsSortrow th', function () {
            var rel = $(this).attr('rel');
            if (rel != undefined && rel != '') {
                if (rel == ldapConfigurationsSort && ldapConfigurationsOrder === 'asc') {
                    ldapConfigurationsOrder = 'desc';
                }
                else {
                    ldapConfigurationsOrder = 'asc';
                }
                ldapConfigurationsSort = rel;
                ReloadLdapConfigurations(undefined, true);
            }
        });

        $(document).on('keyup', '#ldapConfigurationsTable input', function () {
            clearTimeout(ldapConfigurationsFilter);
            var filtercol = $(this);
            ldapConfigurationsFilter = setTimeout(function () {
                ReloadLdapConfigurations(filtercol, true);
            }, 700);
        });

        $(document).on('click', '#addLdapConfig', function(e) {
            e.preventDefault();
            StandardDialog('<%= LS.General.PathPrefix() %>Scanning/ScanningMethods/LdapConfigurationsActions.aspx?action=addLdapConfig&Servername=<%: HttpUtility.UrlEncode(Scanserver) %>', "Add Domain LDAP(S) Config", function (data) {
                data = $.parseJSON(data);
                if (data.Error) {
                    $(".ui-dialog-buttonpane .verror").remove();
                    $(".ui-dialog-buttonpane").prepend("<div style='float: left;' class='verror' data-cy='errormessage'>  <span class='rred'><br /> " + data.Emsg + "</span><br></div>");
                    return false;
                }
                else {
                    ReloadLdapConfigurations();
                }
            });
        });

        $(document).on('click', '.editLdapConfig', function (e) {
            e.preventDefault();
            var element = $(this);
            StandardDialog('<%= LS.General.PathPrefix() %>Scanning/ScanningMethods/LdapConfigurationsActions.aspx?action=editLdapConfig&Servername=<%: HttpUtility.UrlEncode(Scanserver) %>&ldapid=' + element.closest('tr').attr('data-ldapid'), "Edit Domain LDAP(S) Config", function (data) {
                data = $.parseJSON(data);
                if (data.Error) {
                    $(".ui-dialog-buttonpane .verror").remove();
                    $(".ui-dialog-buttonpane").prepend("<div style='float: left;' class='verror' data-cy='errormessage'>  <span class='rred'><br /> " + data.Emsg + "</span><br></div>");
                    return false;
                }
                else {
                    ReloadLdapConfigurations();
                }
            });
        });

        $(document).on('click', '.deleteLdapConfig', function (e) {
            e.preventDefault();
            var element = $(this);
            StandardDialog('<%= LS.General.PathPrefix() %>Scanning/ScanningMethods/LdapConfigurationsActions.aspx?action=delLdapConfig&Servername=<%: HttpUtility.UrlEncode(Scanserver) %>&ldapid=' + element.closest('tr').attr('data-ldapid'), "Confirmation", function (data) {
                data = $.parseJSON(data);
                if (data.Error) {
                    CustomAlert(data.Emsg, 'Error', 'error');
                }
                else {
                    ReloadLdapConfigurations();
                }
            }, 'Yes');
        });

        $(document).on('click', '.testLdapConfig', function (e) {
            e.preventDefault();
            var element = $(this);
            element.attr('disabled', 'disabled');
            $.post('<%= LS.General.PathPrefix() %>Scanning/ScanningMethods/LdapConfigurationsActions.aspx?action=testLdapConfig',
                { Server: '<%= HttpUtility.UrlEncode(Scanserver) %>', ldapid: element.closest('tr').attr('data-ldapid') },
                function (data) {
                    data = $.parseJSON(data);
                    if (data.Error) {
                        CustomAlert(data.Emsg, 'Error', 'error');
                    }
                    else {
                        ReloadLdapConfigurations();
                    }
                }
            );
        });

        $(document).on('click', '.ConfirmationPopUp', function (event) {
            var id = event.target.id;
            event.stopImmediatePropagation();

            if ($("#" + id).prop("checked")) {

                CustomConfirmdialog('Are you sure you want to enable this option?\
                Enabling this option will merge scanned Azure AD devices with existing assets in your inventory if they have an identical asset name.Only enable this option if your asset names are unique, as merges cannot be undone.\
                Asset names in Ralvorix are typically derived from NetBIOS names, hostnames, FQDN.',
                    function (data) {
                        if (data) {
                            $("#" + id).prop("checked", true);
                            $("#" + id).trigger("change");
                        }
                        else {
                            $("#" + id).prop("checked", false);
                            $("#" + id).trigger("change");
                        };
                    },
                    undefined,
                    undefined,
                    undefined,
                    undefined,
                    "Confirm Azure Active Directory Scanning option");
            }
        });

        $(document).on('change', '#scanningScopeConfigBlock input', function () {
            var dict = { 'Server': '<%: HttpUtility.UrlEncode(Scanserver) %>' };
            $('#scanningScopeConfigBlock input').each(function () {
                dict[$(this).attr('id')] = $(this).prop('checked') ? '1' : '0';
            });
            $.post('<%= LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningScope.aspx?action=saveoptions', dict, function (data) {
                    data = JSON.parse(data);
                    if (data.Error) {
                        CustomAlert(data.Emsg, 'Error', 'error');
                    }
                    return false;
                }
            );
        });

        /* LDAP - end */
    </script>

    <style type="text/css">
        .dataTables_info {
            visibility: hidden;
            display: none;
        }

        .dummy {
            display: none;
            visibility: hidden;
        }

        .scanningcredentialstable input {
            border: none;
            padding: 0;
        }

        #frmServerOptions fieldset {
            float: left;
        }

        .scanningblock {
            width: 100%;
        }

        .menubar {
            margin-left: -10px;
            height: 100%;
        }

        #ipRangeTable tr td, #acteditScheduledscan tr td, #userscanning tr td, #assetGroupsTable tr td {
            vertical-align: top;
        }

        .configbartab {
            margin-top: -2px;
        }

        .scanserverdisabled {
            color: red;
        }

        #frfileupload iframe {
            border: none;
            width: 100%;
            height: 130px;
            overflow: hidden;
            border: 0;
            width: 100%;
            height: 100%;
        }

        .assetgroupLink {
            color: #0084B4;
        }

            .assetgroupLink:hover {
                color: #F60;
                text-decoration: underline;
                cursor: pointer;
            }

        .showdetails {
            width: 88px;
        }

        .lastScan {
            color: grey;
            font-size: 10px;
            white-space: nowrap;
        }

        .SortCredentialList li {
            cursor: move;
            white-space: nowrap;
        }

            .SortCredentialList li.ui-state-disabled {
                cursor: default;
            }

            .SortCredentialList li:hover {
                background-color: #fbec88;
            }

            .SortCredentialList li.ui-state-disabled:hover {
                background-color: inherit;
            }

        .time {
            width: 90px;
        }

        .addCredential {
            font-size: 11px;
            line-height: 11px;
            height: 10px;
            white-space: nowrap;
            float: left;
        }

        .ui-spinner a.ui-spinner-button {
            z-index: 1;
        }

        #scanninglist {
            display: none;
            list-style: none;
            box-shadow: 0 4px 8px #888888;
            background-color: white;
            position: absolute;
            top: 13px;
            *top: 23px;
            *float: left;
            left: 0px;
            padding: 0px 5px;
            border: solid 1px #b6b6b6;
            border-top: none;
            max-height: 65vh;
            overflow-y: auto;
            width: 260px;
        }

            #scanninglist li ul {
                list-style: none;
                box-shadow: 0 4px 8px #888888;
                background-color: white;
                position: absolute;
                padding: 0px 5px;
                border: solid 1px #b6b6b6;
                border-top: none;
            }

            #scanninglist li {
                padding: 6px;
                margin: 2px;
                white-space: nowrap;
                width: 235px;
                float: left;
                color: black;
            }

                #scanninglist li:hover {
                    background-color: whitesmoke;
                }

                #scanninglist li img {
                    margin-right: 5px;
                }

                #scanninglist li img, #scanninglist li span {
                    float: left;
                }

                #scanninglist li:active:not(.arrowmenu) {
                    color: black;
                    background-color: #aaa;
                }

        #actaddscanningtarget tr td {
            vertical-align: top;
            padding-top: 4px;
        }

        #actaddscanningtarget th {
            border-top: 1px solid rgb(228, 228, 228);
        }

        #actaddscanningtarget tr th:first-child {
            border-left: 1px solid rgb(228, 228, 228);
        }

        #actaddscanningtarget tr:nth-child(2n) {
            background: #f0f0f0 none repeat scroll 0 0;
        }

        .filtercol {
            background: #ffffff url("/images/search.png") no-repeat scroll right center;
            font-size: 10px;
            width: 98%;
        }

        .notshown {
            visibility: hidden;
        }

        <% if (Servers.Rows.Count == 1) { %> 
             .excludeMultipleServers{
            display: none;
            }
        <% } %>

        .exclusionssortrow {
            cursor: pointer;
            }

        #ldapConfigurationsTable tr:nth-child(2n) {
            background: #f0f0f0 none repeat scroll 0 0;
        }
        .ldaperror {
            color: #ff0000;
        }
        .ldapConfigurationOverflow {
            white-space: nowrap;
            width: 150px;
            overflow: hidden;
            text-overflow: ellipsis;
        }
        .settingsseparator {
            width: calc(100% - 230px);
            box-shadow: 1px 1px 1px rgb(233, 233, 233);
            margin: 15px 0px 15px 0px;
            border-bottom: #E1E1E1 1px solid;
        }
    </style>
    <% } %>
</asp:Content>

<asp:Content ID="MainContent" ContentPlaceHolderID="MainContent" runat="server">
    <div id='loadingDialog' class='ui-widget-overlay' style='position: fixed; text-align: center; width: 100%; height: 100%; z-index: 1001; display: none;'></div>
    <div id='loadingDialog2' style='padding: 5px; border: 1px solid black; background-color: white; color: black; font-size: 20px; position: fixed; top: 50%; left: 40%; z-index: 1009; display: none;'>
        <img style='float: left; margin-right: 5px;' src='<%: LS.General.PathPrefix() %>images/loading.gif' width="24" height="24" /><div style='float: left;'>Processing ...</div>
    </div>

    <% if (!IsPostBack) { %>

    <div class="config">
        <% if (Servers.Rows.Count > 1) { %>
            <div class="scanningblock">
                <div id="SelectServerTab" style="width: 100%; margin-left: -9px;">
                    <div id="MainContent_Div1">
                        <div id="menuheader">
                            <div>
                                <div id="selectserverd">
                                    <div style="width: 2px;"></div>
                                    <% foreach (DataRow serverRow in Servers.Rows) {
                                           if (serverRow["Servername"].ToString() == Scanserver) { %>
                                            <div style="display: inline-block">
                                                <div style="display: inline-block; margin-left: 4px;">
                                                    <img src="<%: LS.General.PathPrefix() %>images/tablw.png" style="border-bottom: 1px solid #FFFFFF;" height="21" width="3" />
                                                </div>
                                                <div style="vertical-align: top; display: inline-block; height: 18px; background-image: url(<%: LS.General.PathPrefix() %>images/tabbackw.png); border-bottom: 1px solid #FFFFFF; padding: 3px 5px 0px 5px;">
                                                    <a style="cursor: pointer; margin-left: 2px; margin-right: 2px;" xml:lang="60" class="selected" href="<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/Default.aspx?server=<%: HttpUtility.UrlEncode(serverRow["Servername"].ToString()) %>" rel="<%: serverRow["Servername"] %>">
                                                        <span lang="default.aspx?tabID=60"><%: serverRow["Servername"] %></span>
                                                    </a>
                                                    <a class="delserver" rel="Delete Server" href="<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=delserver&amp;server=<%: HttpUtility.UrlEncode(serverRow["Servername"].ToString()) %>">
                                                        <img src="<%: LS.General.PathPrefix() %>images/delete.png" width="10" height="10" border="0" style="padding-left: 4px;" />
                                                    </a>
                                                </div>
                                                <div style="display: inline-block;">
                                                    <img src="<%: LS.General.PathPrefix() %>images/tabrw.png" style="border-bottom: 1px solid #FFFFFF;">
                                                </div>
                                            </div>
                                        <% } else { %>
                                            <div style="display: inline-block">
                                                <div style="display: inline-block; margin-left: 4px;">
                                                    <img src="<%: LS.General.PathPrefix() %>images/tabl.png" style="border-bottom: 1px solid #cccccc;" height="21" width="3">
                                                </div>
                                                <div style="vertical-align: top; display: inline-block; height: 18px; background-image: url(<%: LS.General.PathPrefix() %>images/tabback.png); border-bottom: 1px solid #cccccc; padding: 3px 5px 0px 5px;">
                                                    <a style="cursor: pointer; margin-left: 2px; margin-right: 2px;" xml:lang="63" class="mnu" href="<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/Default.aspx?server=<%: HttpUtility.UrlEncode(serverRow["Servername"].ToString()) %>" rel="<%: serverRow["Servername"] %>">
                                                        <span lang="default.aspx?tabID=63"><%: serverRow["Servername"] %></span>
                                                    </a>
                                                </div>
                                                <div style="display: inline-block;">
                                                    <img src="<%: LS.General.PathPrefix() %>images/tabr.png" style="border-bottom: 1px solid #cccccc;" />
                                                </div>
                                            </div>
                                        <% }
                                       } %>
                                </div>
                            </div>
                            <div class="clearall"></div>
                        </div>
                    </div>
                    <br class="clear" />
                </div>
            </div>
            <br />
        <% } %>
        <div id="ScanServerBlock">
            <div class="configbartab" id="scanmethods">Scanning Targets
                <a href="https://www.product.example/knowledgebase/overview-of-scanning-targets-and-methods/" class="onlinehelp" target="_blank">
                    <img src="<%: LS.General.PathPrefix() %>images/linkext.png" width="15" height="10" style="padding-right: 2px;" />Online Help
                </a>
            </div>
            <div class="configblock">
                <br />
                <a href="<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=actaddscanningtarget&amp;Servername=<%: HttpUtility.UrlEncode(Scanserver) %>" title="Add Scanning Target" rel="actaddscanningtarget" data-cy="btn-add-scanning-target" class="btn AddForm addscanningtarget">
                    <img src="<%: LS.General.PathPrefix() %>images/plus.png" width="10" height="10" style="padding-top: 2px" />&nbsp;Add Scanning Target 
                </a>&nbsp;&nbsp;
       
                <div id="scanNowList" class="btn unicodefont" style="z-index: 9; width: 95px; *left: 458px; *margin-top: 1px; height: 14px; color: #0084B4; *position: absolute;">
                    <img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/lightning.png" width="16" height="16" />
                    Scan now&nbsp;&#x25BE;
               
                    <ul id="scanninglist">
                        <li id="ADComputerPathScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/ou.gif" width="16" height="16" /><span>Active Directory Computer Paths</span></li>
                        <li id="ActiveScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/domain.gif" width="16" height="16" /><span>Active Directory Domains</span></li>
                        <li id="EventlogADPathScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/event.png" width="16" height="16" /><span>Active Directory Paths (Eventlog only)</span></li>
                        <li id="ADUserPathScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/user.png" width="16" height="16" /><span>Active Directory User/Group Paths</span></li>
                        <li id="AirWatchScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/AirWatch16.png" width="16" height="16" /><span>AirWatch</span></li>
                        <li id="AssetGroupScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/tag_green.png" width="16" height="16" /><span>Asset Groups</span></li>
                        <li id="AssetTypeScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/hub_16.png" width="16" height="16" /><span>Asset Types</span></li>
                        <li id="AwsScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/aws16.png" width="16" height="16" /><span>AWS Regions</span></li>
                        <li id="AzureScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/azure16.png" width="16" height="16" /><span>Azure</span></li>
                        <li id="AzureAdScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/azureAd16.png" width="16" height="16" /><span>Azure Active Directory</span></li>
                        <li id="ChromeOsScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/ChromeOs16.png" width="16" height="16" /><span>Chrome OS</span></li>
                        <li id="IntuneV2Scanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/intune16.png" width="16" height="16" /><span>Intune V2</span></li>
                        <li id="IPRangeScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/network.gif" width="16" height="16" /><span>IP Ranges</span></li>
                        <li id="office365V2Scanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/office365_16.png" width="16" height="16" /><span><%: "Microsoft 365" %></span></li>
                        <li id="AssetReportScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/report.png" width="16" height="16" /><span>Reports</span></li>
                        <li id="SccmScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/sccm16.png" width="16" height="16" /><span>SCCM</span></li>
                        <li id="WindowsComputerScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/cok.png" width="16" height="16" /><span>Windows Computers</span></li>
                        <li id="EventlogComputerScanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/event.png" width="16" height="16" /><span>Windows Computers (Eventlog only)</span></li>
                        <li id="Workgroupscanning"><img align="absbottom" alt="" src="<%: LS.General.PathPrefix() %>images/workgroup.png" width="16" height="16" /><span>Workgroups</span></li>
                        <li style="display: none;" id="noenabledtargets"><span style="color: #ff0000;">No scanning targets enabled.</span></li>
                    </ul>
                </div>
                &nbsp;
        
                <a href="<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=enableallscanningtargets&amp;Servername=<%: Scanserver %>" style="*display: inline-block; *margin-left: 115px;" title="Enable all scanning targets" class="btn" id="enableallscanningtargets">
                    <img src="<%: LS.General.PathPrefix() %>images/tick.png" width="10" height="10" style="padding-top: 2px;" />&nbsp;Enable All 
                </a>&nbsp;&nbsp; 
       
                <a href="#" title="Expand all schedules" class="btn expandschedules" rel="actaddscanningtarget" style="display: inline-block;">
                    <img src="<%: LS.General.PathPrefix() %>images/cal.png" width="10" height="10" style="padding-top: 2px" />&nbsp;Expand All Schedules
                </a> &nbsp; 
       
                <a href="#" title="Expand all options" class="btn expandoptions" rel="actaddscanningtarget" style="display: inline-block;">
                    <img src="<%: LS.General.PathPrefix() %>images/cal.png" width="10" height="10" style="padding-top: 2px" />&nbsp;Expand All Options
                </a> &nbsp;
        
                <br />
                <div style="float: left; margin-top: 5px;">
                    <a class="prevtargetpage notshown prevbtn" href="#" style="float: left; font-weight: bold; margin-right: 7px; margin-top: 7px; *margin-top: 0px;">
                        <img width="12" height="12" align="middle" src="<%: LS.General.PathPrefix() %>css/images/back_enabled.png" style="margin-left: -1px; margin-right: 5px;" />
                        Previous
                    </a>
                    <p class="targetsshown" style="font-weight: bold; float: left;"></p>
                    <a class="nexttargettpage nextbtn notshown" style="float: left; font-weight: bold; margin-left: 7px; margin-top: 7px; *margin-top: 0px;" href="#">Next
                        <img width="12" height="12" align="middle" src="<%: LS.General.PathPrefix() %>css/images/forward_enabled.png" style="margin-right: -1px; margin-left: 5px;" />
                    </a>
                </div>
                <br class="clear" />
                <div id="scanningtargetsdiv"><% Server.Execute("ScanningTargets.aspx?sort=1&Server=" + HttpUtility.UrlEncode(Scanserver)); %></div>

                <br class="clear" />
                <div style="float: left; margin-top: 5px;">
                    <a class="prevtargetpage notshown prevbtn" href="#" style="float: left; font-weight: bold; margin-right: 7px; margin-top: 7px; *margin-top: 0px;">
                        <img width="12" height="12" align="middle" src="<%: LS.General.PathPrefix() %>css/images/back_enabled.png" style="margin-left: -1px; margin-right: 5px;" />
                        Previous
                    </a>
                    <p class="targetsshown" style="font-weight: bold; float: left;"></p>
                    <a class="nexttargettpage nextbtn notshown" style="float: left; font-weight: bold; margin-left: 7px; margin-top: 7px; *margin-top: 0px;" href="#">Next
                        <img width="12" height="12" align="middle" src="<%: LS.General.PathPrefix() %>css/images/forward_enabled.png" style="margin-right: -1px; margin-left: 5px;" />
                    </a>
                </div>
                <br class="clear" />
                <a class="btn" title="Import Ip Ranges" href="#" id="importBtn">
                    <img src="<%: LS.General.PathPrefix() %>images/import.png" style="width: 13px" /><span>&nbsp;Import IP Ranges</span>
                </a>&nbsp;&nbsp; 
                
                &nbsp;&nbsp;<a href="<%: LS.General.PathPrefix() %>templates/ImportIPRanges.xlsx" target="_blank"><img alt="" src="<%: LS.General.PathPrefix() %>images/page_excel.png" align="absmiddle" />&nbsp;Download import template</a>
            </div>
            <br class="clear" />

            <% if (!license.HasAccessToFeatures()) {
                   Server.Execute(LS.General.PathPrefix() + "FeatureError.aspx?feature=" + (int)LS.Enums.GatedFeature.ScanningTargets);
               } %>

            <br />
            <div class="configbartab" id="scanmethods">Scanning Exclusions
                <a href="http://www.product.example/kb/99/excluding-assets-from-scanning.html" class="onlinehelp" target="_blank">
                    <img src="<%: LS.General.PathPrefix() %>images/linkext.png" width="15" height="10" style="padding-right: 2px;" />Online Help
                </a>
            </div>
            <div class="configblock">
                <br />
                <% Server.Execute(LS.General.PathPrefix() + "InfoBlock.aspx?type=" + (int)LS.Enums.InfoBlockType.ScanningExclusions + "&id=scanningExclusionsInfoBlock"); %>

                <a title="Add Scanning Exclusion" id="addScanningExclusionBtn"  class="btn AddForm" style="cursor: pointer;" href="<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=acteditexclusion&Servername=<%: HttpUtility.UrlEncode(Scanserver) %>">
                    <img src="<%: LS.General.PathPrefix() %>images/plus.png" width="10" height="10" style="padding-top: 2px" />&nbsp;Add Exclusion
                </a><br />

                <div style="float: left; margin-top: 5px;">
                    <a class="prevexclusionspage notshown prevbtn" href="#" style="float: left; font-weight: bold; margin-right: 7px; margin-top: 7px; *margin-top: 0px;">
                        <img width="12" height="12" align="middle" src="<%: LS.General.PathPrefix() %>css/images/back_enabled.png" style="margin-left: -1px; margin-right: 5px;" />
                        Previous
                    </a>
                    <p class="exclusionsshown" style="font-weight: bold; float: left;"></p>
                    <a class="nextexclusionspage nextbtn notshown" style="float: left; font-weight: bold; margin-left: 7px; margin-top: 7px; *margin-top: 0px;" href="#">Next
                        <img width="12" height="12" align="middle" src="<%: LS.General.PathPrefix() %>css/images/forward_enabled.png" style="margin-right: -1px; margin-left: 5px;" />
                    </a>
                </div>
                <br class="clear" />
                <div id="exclusionsWrapper">
                    <% Server.Execute(LS.General.PathPrefix() + "Scanning/ScanningMethods/ScanningExclusions.aspx?Server=" + HttpUtility.UrlEncode(Scanserver)); %>
                </div>
                <br class="clear" />
                <div style="float: left; margin-top: 5px;">
                    <a class="prevexclusionspage notshown prevbtn" href="#" style="float: left; font-weight: bold; margin-right: 7px; margin-top: 7px; *margin-top: 0px;">
                        <img width="12" height="12" align="middle" src="<%: LS.General.PathPrefix() %>css/images/back_enabled.png" style="margin-left: -1px; margin-right: 5px;" />
                        Previous
                    </a>
                    <p class="exclusionsshown" style="font-weight: bold; float: left;"></p>
                    <a class="nextexclusionspage nextbtn notshown" style="float: left; font-weight: bold; margin-left: 7px; margin-top: 7px; *margin-top: 0px;" href="#">Next
                        <img width="12" height="12" align="middle" src="<%: LS.General.PathPrefix() %>css/images/forward_enabled.png" style="margin-right: -1px; margin-left: 5px;" />
                    </a>
                </div>
                <br class="clear" />
            </div>
            
            <% if (!Ralvorix.FeatureToggles.FeatureTogglesProvider.IsAdDomainScanningOptionsEnabled) {
                   long minRescanTime = ServerDetails.AsEnumerable().Single(server => (string)server["Servername"] == Scanserver)["ActiveScanningMinRescanTime"] == DBNull.Value
                       ? 72000
                       : (int)ServerDetails.AsEnumerable().Single(server => (string)server["Servername"] == Scanserver)["ActiveScanningMinRescanTime"];
                   float minRescanHours = minRescanTime % 86400 / 3600;
                   float minRescanDays = minRescanTime / 86400;
                   long maxRescanTime = ServerDetails.AsEnumerable().Single(server => (string)server["Servername"] == Scanserver)["ActiveScanningMaxRescanTime"] == DBNull.Value
                       ? 172800
                       : (int)ServerDetails.AsEnumerable().Single(server => (string)server["Servername"] == Scanserver)["ActiveScanningMaxRescanTime"];
                   float maxRescanHours = maxRescanTime % 86400 / 3600;
                   float maxRescanDays = maxRescanTime / 86400;
                   long rescanInterval = ServerDetails.AsEnumerable().Single(server => (string)server["Servername"] == Scanserver)["ActiveScanningInterval"] == DBNull.Value
                       ? 900
                       : (int)ServerDetails.AsEnumerable().Single(server => (string)server["Servername"] == Scanserver)["ActiveScanningInterval"];
                   float rescanIntervalMinutes = rescanInterval / 60;
            %>
                <br class="clear" />
                <br />
                <div class="configbartab" id="actscanbar">Active Directory Domain scanning options (applies to all domains)</div>
                <div class="configblock">
                    <div class="scanblockcontent">
                        <div>
                            <br />
                            <table>
                                <tr>
                                    <td>
                                        <label style="margin-right: 10px">Check Interval</label>
                                    </td>
                                    <td>
                                        <input id="intervalRescanSpn" class="spinner" min="15" max="240" value="<%: rescanIntervalMinutes %>" style="height: 15px;" /><label>&nbsp;Min(s)</label><strong id="rescanIntervalError" style="color: red; margin-left: 10px"></strong>
                                    </td>
                                </tr>
                                <tr>
                                    <td>
                                        <label style="margin-right: 10px"><strong>Min.</strong> Time Between Scan (per Asset)</label>
                                    </td>
                                    <td>
                                        <input id="minHourRescanSpn" class="spinner" min="0" max="24" value="<%: minRescanHours %>" style="height: 15px;" /><label style="margin-right: 10px">&nbsp;Hour(s)</label><input id="minDayRescanSpn" class="spinner" min="0" value="<%: minRescanDays %>" style="height: 15px;" /><label>&nbsp;Day(s)</label><strong id="minRescanError" style="color: red; margin-left: 10px"></strong>
                                    </td>
                                </tr>
                                <tr>
                                    <td>
                                        <label style="margin-right: 10px"><strong>Max.</strong> Time Between Scan (per Asset)</label>
                                    </td>
                                    <td>
                                        <input id="maxHourRescanSpn" class="spinner" min="0" max="24" value="<%: maxRescanHours %>" style="height: 15px;" /><label style="margin-right: 10px">&nbsp;Hour(s)</label><input id="maxDayRescanSpn" class="spinner" min="0" value="<%: maxRescanDays %>" style="height: 15px;" /><label>&nbsp;Day(s)</label><strong id="maxRescanError" style="color: red; margin-left: 10px"></strong>
                                    </td>
                                </tr>
                            </table>
                        </div>
                    </div>
                </div>
            <% } %>
            <% if (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsLdapsEnabled) { %>
                <div class="configblock">
                    <div class="configbar">On-Premises Active Directory Scanning Options</div>
                </div>

                <div class="configblock" style="margin-top: 5px;">
                    <strong>LDAP(S)</strong>
                    &nbsp;
                    <img class="popup" style="cursor: help;" src="<%= LS.General.PathPrefix() %>images/unknown16.png" width="14" height="14" align="absmiddle" rel="hpt||<%: (int)LS.Enums.HelpText.LdapConfigurations %>" />
                    <div class="settingsseparator"></div>
                    <a href="#" title="Add Domain LDAP(S) Config" class="btn AddForm" id="addLdapConfig">
                        <img src="<%: LS.General.PathPrefix() %>images/plus.png" width="10" height="10" style="padding-top:2px"/>&nbsp;Add Domain LDAP(S) Config
                    </a>
                    <br class="clear"/>
                    <div id="ldapconfigurationsdiv" style="margin-top: 15px;"><% Server.Execute(LS.General.PathPrefix() + "Scanning/ScanningMethods/LdapConfigurations.aspx?Server=" + HttpUtility.UrlEncode(Scanserver)); %></div>        
                    <br class="clear"/>
                </div>
            <% } %>

            <br class="clear"/>
            <div class="configblock" style="margin-top: 15px;">
                <% if (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsLdapsEnabled) { %>
                    <strong>Preferred Domain Controllers</strong>
                    &nbsp;
                    <img align="absmiddle" class="infoImageBalloon" style="cursor: help;" src="<%: LS.General.PathPrefix() %>images/unknown16.png" width="16" height="16" rel="1To increase Ralvorix's performance, you can specify a preferred domain controller for each domain. In this way, Ralvorix knows which domain controller to contact first when requesting information from a specific domain."/>
                    <div class="settingsseparator"></div>
                <% } else { %>
                    <div class="configbar">Active Directory Preferred Domain Controller</div>
                    <p style="color: rgb(65, 95, 189)">
                        <img src="<%: LS.General.PathPrefix() %>images/unknown16.png" width="16" height="16" style="vertical-align: bottom; margin-right: 7px" />Here you can specify your preferred domain controller for each domain. Configuring a preferred domain controller can increase Ralvorix performance.
                    </p>
                <% } %>
                
                <a href="<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=AddPreferredDomainController&Servername=<%: HttpUtility.UrlEncode(Scanserver) %>" title="Add Preferred Domain Controller" rel="preferedDomainControllers" class="btn AddForm" style="margin-bottom: 15px">
                    <img src="<%: LS.General.PathPrefix() %>images/plus.png" width="10" height="10" style="padding-top: 2px;" />&nbsp;Add Preferred Domain Controller
                </a>
                <table id="preferedDomainControllers" cellspacing="0" cellpadding="0" class="configtable">
                    <thead>
                        <tr>
                            <th></th>
                            <th class="dummy"></th>
                            <th>Domain Controller DNS Name</th>
                            <th>Domain NetBIOS</th>
                            <th></th>
                            <th></th>
                        </tr>
                    </thead>
                    <tbody>
                        <% foreach (DataRow domainController in DomainControllers.Rows) { %>
                            <tr>
                                <td><img src="<%: LS.General.PathPrefix() %>images/domain.gif" /></td>
                                <td class="dummy" axis="id"><%: domainController["DomainControllerID"] %></td>
                                <td class="lock" axis="dns"><%: domainController["DomainControllerDns"] %></td>
                                <td class="lock" axis="netbios"><%: domainController["DomainNetbios"] %></td>
                                <td><a href="#" class="editPrefDomainController"><img src="<%: LS.General.PathPrefix() %>images/edit.png" width="16" height="16" /></a></td>
                                <td><a href="#" rel="delPrefDomainController" class="table-action-deletelink"><img src="<%: LS.General.PathPrefix() %>images/delete16.png" width="16" height="16" /></a></td>
                            </tr>
                        <% } %>
                        <tr class="dummy">
                            <td><img src="<%: LS.General.PathPrefix() %>images/domain.gif" /></td>
                            <td class="dummy" axis="id"></td>
                            <td class="lock" axis="dns"></td>
                            <td class="lock" axis="netbios"></td>
                            <td></td>
                            <td></td>
                        </tr>
                    </tbody>
                </table>
            </div>

            <% if (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsLdapsEnabled) { %>
                <br class="clear"/>
                <% Server.Execute(LS.General.PathPrefix() + "Scanning/ScanningMethods/ScanningScope.aspx?Server=" + HttpUtility.UrlEncode(Scanserver));
               } %>

            <div class="configblock">
                <div class="configbar">Batch Scanning</div>
                <form action="#" id="frmTextBasedScanning" name="frmTextBasedScanning" enctype="multipart/form-data">
                    <a href="<%: LS.General.PathPrefix() %>Scanning/ScanningMethods/ScanningServerActions.aspx?action=addscanningtext" id="addScanningText" class="btn" value="Upload scanning text">
                        <img width="16" height="16" src="<%: LS.General.PathPrefix() %>images/108.png" border="0" style="margin-left: -3px;" />&nbsp;Upload file
                    </a>
                    &nbsp;
           
                    <a href="#" id="batchScanning" class="btn" value="Execute scanning text">
                        <img style="padding-top: 2px" src="<%: LS.General.PathPrefix() %>images/scannow.png" width="10" height="10" align="absbottom" />&nbsp;Scan now
                    </a>
                    &nbsp;
           
                    <img align="absmiddle" class="infoImageBalloon" style="cursor: help;" src="<%: LS.General.PathPrefix() %>images/unknown16.png" width="16" height="16" rel="1&lt;b&gt;Separate by newline, comma or point-comma.&lt;/b&gt; &lt;br/&gt;&lt;b&gt;Possible input values are IP ranges, IP addresses and DNS names.&lt;/b&gt;&lt;br/&gt;&lt;b&gt;Examples:&lt;/b&gt;&lt;br/&gt; 192.168.1.1-192.168.1.25,192.168.1.30&lt;br/&gt;192.168.2.1/24;product.example" />
                    &nbsp;
           
                    <a href="#" id="clearScanningText" class="btn" value="Clear text">Clear text</a>
                    <span style="margin-left: 215px;" id="textscanningresult"></span>
                    <br />
                    <br />
                    <label>
                        <input type="checkbox" id="pingbatch" name="pingbatch" checked="checked" />&nbsp; Ping targets
                    </label>
                    <br />
                    <br />
                    <textarea name="scanningtext" rows="10" id="scanningtext" style="width: 450px;"></textarea>

                    <div id="frfileupload">
                        <iframe marginheight="0" marginwidth="0" frameborder="0"></iframe>
                    </div>
                </form>
            </div>
            <% } %>

            <div class="configblock">
                <div class="configbar">Agent Based Scanning <a href="https://www.product.example/knowledgebase/lspush-vs-lsagent-scanning-agent" class="onlinehelp" target="_blank">
                    <img src="<%: LS.General.PathPrefix() %>images/linkext.png" width="15" height="10" style="padding-right: 2px;" />Online Help</a>
                </div>
                <div class="scanblockcontent">
                    <p>
                        Ralvorix includes several agentless scanning methods to scan the assets in your network. Optionally, you can scan your Windows, Linux and Mac computers with a scanning agent instead. Ralvorix includes two scanning agents, <strong>LsPush</strong> and the newer <strong>LsAgent</strong>.<br />
                        <br />
                        Scanning agents largely scan the same data as agentless scanning methods. Because agents scan locally, they have several advantages over agentless scanning, however. Agents allow you to:<br />
                        <br />
                    </p>
                    <ul>
                        <li>Scan remote computers over the Internet, wherever they are.</li>
                        <li>Scan computers without having to submit scanning credentials.<br /></li>
                        <li>Scan computers without having to have administrative permissions on them.<br /></li>
                        <li>Scan computers without having to reconfigure inbound firewall rules.</li>
                        <li>Scan Home editions of Windows that cannot be scanned remotely.</li>
                        <li>Fully automate scanning, just like with agentless scanning.</li>
                        <li>Easily resolve any errors encountered during agentless scanning, including access denied and firewall errors.</li>
                        <li>Generate less traffic while scanning, only 40KB for one full Windows computer scan.</li>
                    </ul>
                    <img src="<%: LS.General.PathPrefix() %>images/hand.png" width="16" height="16" align="absbottom" />
                    <a href="https://www.product.example/knowledgebase/lspush-vs-lsagent-scanning-agent" target="_blank">Click here for more info on LsPush and LsAgent.</a>
                </div>
            </div>

        </div>
    </div>

    
    <div id="fastactionsbar"></div>
</asp:Content>
