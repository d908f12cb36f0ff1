<%@ Page Language="C#" Inherits="ReportInsert" %>
<%@ Import Namespace="LS" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <title>Report</title>
    <base target="_parent">
    <link rel="stylesheet" type="text/css" href="<%=General.PathPrefix()%>css/style.aspx?<%=Server.HtmlEncode(General.GetWebversion(false)) %>" />
    <link rel="stylesheet" type="text/css" href="<%=General.PathPrefix()%>css/ralvorix/jquery-ui-1.10.1.custom.css?<%=Server.HtmlEncode(General.GetWebversion(false)) %>" />
    <link rel="stylesheet" type="text/css" href="<%=General.PathPrefix()%>css/report.css.aspx?<%=Server.HtmlEncode(General.GetWebversion(false)) %>" />
    <script src="<%=General.PathPrefix()%>js/jquery-1.9.1.min.js?<%=Server.HtmlEncode(General.GetWebversion(false)) %>" type="text/javascript" language="javascript"></script>
    <script src="<%=General.PathPrefix()%>js/jquery-ui-1.10.1.custom.min.js?<%=Server.HtmlEncode(General.GetWebversion(false)) %>" type="text/javascript" language="javascript"></script>
    <script src="<%=General.PathPrefix()%>js/jquery.browser.min.js?<%=Server.HtmlEncode(General.GetWebversion(false)) %>" type="text/javascript"></script>
    <script src="<%=General.PathPrefix()%>js/ralvorix.js.aspx?<%=Server.HtmlEncode(General.GetWebversion(false)) %><%:LS.Utility.ApplicationProperties.IsUiModernizationEnabled() %>&lang=<%:(int)User.Current().Lang%>&dateformat=<%:User.Current().DateFormat%>" type="text/javascript" language="javascript"></script>
    <script src="<%=General.PathPrefix()%>js/constants.js?<%=Server.HtmlEncode(General.GetWebversion(false)) %>" type="text/javascript"></script>
    <style type="text/css">
        #reptitle 
        { 
            margin: 0px;
            display: none;
            height: 14px;
        }
        #reptablefixedhead {
            display: none;
        }

        /* LAPS password reveal */
        .lapsPassword {
            border: none;
            background: transparent;
            color: inherit;
        }
        .revealLapsPassword {
            background: left transparent no-repeat url("<%=General.PathPrefix()%>images/password_eye.png");
            padding-left: 22px;
            height: 16px;
            color: #666666;
        }
        .revealLapsPassword:hover {
            color: #FF6600;
            background: left transparent no-repeat url("<%=General.PathPrefix()%>images/password_eye_orange.png");
        }
        .hideLapsPassword {
            margin-right: 6px;
            cursor: pointer;
            width: 16px;
            height: 16px;
            background: left transparent no-repeat url("<%=General.PathPrefix()%>images/password_eye_no.png");
        }
        .hideLapsPassword:hover {
            background: left transparent no-repeat url("<%=General.PathPrefix()%>images/password_eye_orange_no.png");
        }
        .revealedLapsPassword {
            white-space: nowrap;
            color: #666666;
            margin-right: 6px;
            padding-top: 1px;
        }
        .copyLapsPassword {
            cursor: pointer;
            width: 16px;
            height: 16px;
            margin-left: auto;
            background: left transparent no-repeat url("<%=General.PathPrefix()%>images/copy.png");
            opacity: 0.7;
        }
    </style>
    <script type="text/javascript">

        $(document).ready(function () {

            window.firstrun = true;
            Getreport();

            $(window).scroll(function () {
                $('#newheadwrap').css({ 'left': 0 - $(this).scrollLeft() });
            });
            $(window).resize(function () {
                adjustheader();
            });

            //#curpage
            $("#pagesize").on("change", function (event) {
                $("#curpage").text("1");
                Getreport();
            });
            $("#nextp").on("click", function (event) {
                event.preventDefault();
                if ($("#nextp").hasClass("disabled")) return;
                $("#curpage").text(parseInt($("#curpage").text()) + 1);
                Getreport();
            });
            $("#prevp").on("click", function (event) {
                event.preventDefault();
                if (parseInt($("#curpage").text()) == 1) return;
                $("#curpage").text(parseInt($("#curpage").text()) - 1);
                Getreport();
            });
            $(document).on("keyup", ".filtercol", function (event) {
                //clear current page

                clearTimeout(window.timeout);
                window.timeout = setTimeout(function () { $("#curpage").text("1"); Getreport(); }, 1500);
            });
            $(document).on("click", "#reptable thead tr:first th:not(:last-child)", function (event) {

                var d = $(this);

                if (d.hasClass("sorting_asc") || (!d.hasClass("sorting_asc") && !d.hasClass("sorting_desc"))) {
                    $("#reptable th").removeClass("sorting_desc");
                    $("#reptable th").removeClass("sorting_asc");
                    d.addClass("sorting_desc");
                    window.sortdir = "desc";
                }
                else {
                    $("#reptable th").removeClass("sorting_desc");
                    $("#reptable th").removeClass("sorting_asc");
                    d.addClass("sorting_asc");
                    window.sortdir = "asc";
                }
                $("#curpage").text("1");

                if (!d.hasClass("colpingth")) Getreport();
                else sortping(d.hasClass("sorting_desc") && !$('#pinglink').hasClass("disabled"));
            });
            $(document).on('click', '.exportlink', function (e) {
                e.preventDefault();

                $.post('<%=General.PathPrefix()%>Export.aspx?action=checkIsAllowed', function (data) {
                    data = JSON.parse(data);
                    if (data.Error) {
                        CustomAlert(data.Emsg, 'Error', 'error');
                    }
                    else {
                        if (!data.ReturnValues.IsAllowed) {
                            CustomAlert(data.ReturnValues.Message, 'Exporting not allowed', 'warning');
                        }
                        else {
                            window.location = e.target.parentElement.href;
                        }
                    }
                });
            });

            $(document).on('click', '.revealLapsPassword', function () {
                var parent = $(this).parent();
                $(this).after('<span class="revealedLapsPassword">' + htmlEncode($(this).prev().val()) + '</span>');
                $(this).before('<span class="hideLapsPassword" title="Hide"/>');
                parent.find('.revealedLapsPassword').after('<span class="copyLapsPassword" title="Copy to clipboard"/>');
                $(this).hide();
                adjustheader();
            });

            $(document).on('click', '.hideLapsPassword', function () {
                var parent = $(this).parent();
                parent.find('.revealedLapsPassword').remove();
                parent.find('.copyLapsPassword').remove();
                parent.find('.revealLapsPassword').show();
                $(this).remove();
                adjustheader();
            });

            $(document).on('click', '.copyLapsPassword', function () {
                copyTextToClipboard($(this).parent().find('.revealedLapsPassword').text());
                $(this).tooltip({ content: "Copied!" });
                $(this).tooltip("open");
            });

            $(document).on('mouseout', '.copyLapsPassword', function () {
                $(this).tooltip({ content: "" }).tooltip("disable").attr('title', 'Copy to clipboard'); 
            });
        });

        function Getreport(allowCache, loadscreen) {
            if (loadscreen == undefined || loadscreen == true) {
                ShowLoading();
            }

            //scroll to top
            try {
                $(window).scrollTop(0);
            } catch (e) { }


            //clear all ajax requests and reset ping
            if (window.xhr != undefined) {
                $(window.xhr).each(function () {
                    this.abort();
                });
                window.xhr = undefined;

                $('#indi').css("display", "none");
                $('#pinglink').attr("href", "javascript:pingassets()");
                $('#pinglink').removeClass("disabled");
                $(".filtercol").removeAttr("disabled");
            }

            var page = parseInt($("#curpage").text());
            var top = parseInt($("#pagesize").val());

            if (page == 1) $("#prevp").addClass("disabled");
            else $("#prevp").removeClass("disabled");


            //search fields
            var search = new Object();
            $("#reptable thead tr input").each(function () {
                if (this.value != "") {
                    search[this.id] = this.value;
                }
            });
            //get sort
            var sort = "";
            var th = $("#reptable thead tr:first");
            if (th.find("th.sorting_asc").length == 1) {
                if (th.find("th.sorting_asc").text() != "") sort = "&order=asc&orderby=" + encodeURIComponent(th.find("th.sorting_asc").attr('data-actualTitle'));
            } else if (th.find("th.sorting_desc").length == 1) {
                if (th.find("th.sorting_desc").text() != "") sort = "&order=desc&orderby=" + encodeURIComponent(th.find("th.sorting_desc").attr('data-actualTitle'));
            }

            var cache = "&cache=1";
            if (window.firstrun || window.refresh || allowCache == false) cache = "&cache=0";

            var url = "<%=General.PathPrefix()%>ReportJson.aspx?det=<%:Server.UrlEncode(ViewModel.ReportName) %><%=ViewModel.DbParams%>&top=" + top + "&page=" + page + sort + cache;

                if (window.xhr != undefined) {
                    $(window.xhr).each(function () {
                        this.abort();
                    });
                    window.xhr = new Array();
                } else { window.xhr = new Array(); }


                var t = $.post(url, search, function (data, textStatus) {

                    var columnsCounter = new Array();
                    var allNewNames = new Array();
                    var columnsNameCounter = new Object();
                    var dataCounter = 0;

                    //FIRST time: create header + set options
                    if (window.firstrun) {
                        window.hasassetid = -1;
                        window.hasthestate = -1;
                        window.backgroundcolor = -1;
                        window.foregroundcolor = -1;
                        window.hasos = -1;
                        window.hasicon = false;
                        var head = "<tr><th></th>";


                        for (var i = 0; i < data.Columns.length; i++) {
                            var columnTitle = data.Columns[i];
                            if (reportColumnRenames[columnTitle] !== undefined) {
                                columnTitle = reportColumnRenames[columnTitle];
                            } 

                            if (data.Columns[i].toLowerCase() == "icon") window.hasicon = true;
                            else if (data.Columns[i].toLowerCase() == "icon2" || data.Columns[i].toLowerCase() == "icon3") head += ("<th style='min-width: 0px;'></th>");
                            else if (data.Columns[i].toLowerCase() == "deviceassetid") head += "";
                            else if (data.Columns[i].toLowerCase() == "assetidvpc") head += "";
                            else if (data.Columns[i].toLowerCase() == "foregroundcolor") window.foregroundcolor = i;
                            else if (data.Columns[i].toLowerCase() == "backgroundcolor") window.backgroundcolor = i;
                            else if (data.Columns[i].toLowerCase() == "assetid") window.hasassetid = i;
                            else if (data.Columns[i].toLowerCase() == "thestate") window.hasthestate = i;
                            else if (data.Columns[i].toLowerCase() == "os") {
                                window.hasos = i;

                                head += ("<th style='min-width: " + 0 + "px;' data-actualTitle='" + data.Columns[i] + "'>" + columnTitle + "</th>");
                            } else if (data.Columns[i].toLowerCase() != "picture" && data.Columns[i].toLowerCase() != "assetid" && data.Columns[i].toLowerCase() != "foregroundcolor" && data.Columns[i].toLowerCase() != "backgroundcolor" && data.Columns[i].toLowerCase() != "reportquery" && data.Columns[i].toLowerCase() != "thestate" && data.Columns[i].toLowerCase() != "packageid" && data.Columns[i].toLowerCase().indexOf("hyperlink_name_") != 0) {

                                <% if (Request["det"] == "all") { %>
                                    head += ("<th data-actualTitle='" + data.Columns[i] + "'>" + columnTitle + "</th>");
                                <%} else { %>
                                    head += ("<th style='min-width: 0px;' data-actualTitle='" + data.Columns[i] + "'>" + columnTitle + "</th>");
                                <% } %>

                            } else if (data.Columns[i].toLowerCase() == "picture")
                                head += ("<th data-actualTitle='" + data.Columns[i] + "'>" + columnTitle + "</th>");


                            if (data.Columns[i].toLowerCase().indexOf("hyperlink_") == 0 && data.Columns[i].toLowerCase().indexOf("hyperlink_name_") != 0) {
                                columnsCounter.push(i);
                            }

                            if (data.Columns[i].toLowerCase().indexOf("hyperlink_name_") == 0) {
                                if (data.AddedRows[i] != undefined) {
                                    columnsNameCounter[dataCounter] = data.AddedRows[0][i];
                                    dataCounter++;
                                }
                            }
                        }

                        var arrayCounter = 0;
                        for (var da = 0; da < data.AddedRows.length; da++) {
                            for (var cc = 0; cc < columnsCounter.length; cc++) {
                                allNewNames[arrayCounter] = data.AddedRows[da][columnsCounter[cc] + 1];
                                arrayCounter++;
                            }

                        }

                        <% if (Request["det"] == "all" && User.Current().IsInRole(LS.Enums.Permission.DeleteReport)) { %>
                        head += "<th></th><th style='width: 100%;'></th></tr><tr><th></th>";
                        <% } else { %>
                        head += "<th style='width: 100%;'></th></tr><tr><th></th>";
                        <% } %>


                        for (var f = 0; f < data.Columns.length; f++) {
                            if (data.Columns[f].toLowerCase() == "icon" || data.Columns[f].toLowerCase() == "deviceassetid" || data.Columns[f].toLowerCase() == "assetidvpc") {
                                head += "";
                            }
                            else if (data.Columns[f].toLowerCase() == "icon2" || data.Columns[f].toLowerCase() == "icon3" || data.Columns[f].toLowerCase() === "password") {
                                head += "<th></th>";
                            }
                            else if (data.Columns[f].toLowerCase() != "assetid" && data.Columns[f].toLowerCase() != "reportquery" && data.Columns[f].toLowerCase() != "thestate" && data.Columns[f].toLowerCase() != "foregroundcolor" && data.Columns[f].toLowerCase() != "backgroundcolor" && data.Columns[f].toLowerCase() != "packageid" && data.Columns[f].toLowerCase().indexOf("hyperlink_name_") != 0) {
                                head += ("<th><input type='text' class='filtercol reportsearchfield stylish' id='" + data.Columns[f] + "' ></th>");
                            }
                        }

                        <% if (Request["det"] == "all" && User.Current().IsInRole(LS.Enums.Permission.DeleteReport)) { %>
                        head += "<th></th><th style='width: 100%;'></th></tr>";
                        <% } else { %>
                        head += "<th style='width: 100%;'></th></tr>";
                        <% } %>

                        $("#reptable").prepend("<thead>" + head + "</thead>");

                        //Create fixed head
                        CreateFixedhead();

                        window.firstrun = false;

                        //edit left column, show right links
                        if (window.hasassetid != -1) {
                            $("tr#pingassetrow").show();
                            $("tr#rescanrow").show();
                            $("tr#wolrow").show();

                            if ('<%=(Request["det"] != "web50deploymentLogs" || General.IsGroup(Request["det"])) && User.Current().IsInRole(LS.Enums.Permission.DeviceDataDeployment) %>' == "True") {
                                $("tr.deploymentMenu").show();
                            }
                        }
                    }
                    //reset ping column
                    if ($("td.colping").length != 0) $("th.colpingth").remove();

                    //create body
                    var body = "";
                    var teller = 0;
                    var nameCounter = 0;
                    for (var j = 0; j < data.AddedRows.length; j++) {
                        teller++;

                        var trattrs = "";
                        //if assetid -> set tr.id 
                        if (window.hasassetid != -1) trattrs += ("id='" + data.AddedRows[j][window.hasassetid] + "' ");
                        <% if (Request["det"] == "all") { %>
                        trattrs += ("id='" + data.AddedRows[j][1] + "' ");

                        if (data.AddedRows[j][2] == "0") trattrs += "class='lgr'";


                        <% }%>

                        if ((window.foregroundcolor != -1 && data.AddedRows[j][window.foregroundcolor].toString() === 'red')) trattrs += " class='rred'";
                        else if (window.hasthestate != -1 && data.AddedRows[j][window.hasthestate] != 1) trattrs += " class='lgr'";


                        body += "<tr ";

                        if ((window.backgroundcolor != -1) || (window.foregroundcolor != -1)) {
                            body += " style='";

                            if (window.backgroundcolor != -1) {
                                body += "background-color:" + data.AddedRows[j][window.backgroundcolor].toString() + ";";
                            }
                            if (window.foregroundcolor != -1) {
                                body += "color:" + data.AddedRows[j][window.foregroundcolor].toString() + ";";
                            }
                            body += "'";

                        }

                        body += trattrs;
                        if (teller % 2 != 0) body += ' class="uneven"';
                        body += ">";


                        if (!window.hasicon) body += "<td><img width='10' height='10' src='<%=General.PathPrefix()%>images/repsm.gif' style='margin-top:2px;margin-bottom:2px;'></td>";

                        var contentWritten;

                        for (var k = 0; k < data.Columns.length; k++) {
                            if (data.Columns[k].toLowerCase().indexOf("hyperlink_name_") != 0 && data.Columns[k].toLowerCase() != "assetid" && data.Columns[k].toLowerCase() != "reportquery" && data.Columns[k].toLowerCase() != "foregroundcolor" && data.Columns[k].toLowerCase() != "backgroundcolor" && data.Columns[k].toLowerCase() != "thestate" && data.Columns[k].toLowerCase() != "deviceassetid" && data.Columns[k].toLowerCase() != "assetidvpc" && data.Columns[k].toLowerCase() != "packageid") {
                                contentWritten = false;
                                for (var vv = 0; vv < columnsCounter.length; vv++) {
                                    if (k == columnsCounter[vv]) {
                                        body += ('<td><span style="white-space: nowrap;"><a href="' + data.AddedRows[j][k] + '" target="_blanc">' + allNewNames[nameCounter] + '</a></span></td>');
                                        contentWritten = true;
                                        nameCounter++;
                                    }
                                }

                                if (!contentWritten) {
                                    if (data.Columns[k].toLowerCase() === 'password') {
                                        body += ('<td style="position: relative; display: flex;"><input type="password" class="lapsPassword" value="' + data.AddedRows[j][k] + '" disabled style="display: none;"/><div style="cursor: pointer;" class="revealLapsPassword" title="Click to reveal">Click to reveal</div></td>');
                                    }
                                    else {
                                        body += ('<td><span style="white-space: nowrap;">' + data.AddedRows[j][k] + '</span></td>');
                                    }
                                }
                            }
                        }

                        <% if (Request["det"] == "all" && User.Current().IsInRole(LS.Enums.Permission.DeleteReport)) { %>
                        body += "<td><a href='#' title='delete report' class='delreport' id='" + data.AddedRows[j][1] +"'><img src='<%=General.PathPrefix()%>images/delete.png'/></a></td>";
                        <% } %>
                        body += "<td></td></tr>";


                    }
                    $("#reptable tbody tr").remove();
                    $("#reptable tbody").html(body);

                    //calc total
                    var total = parseInt(data.Emsg);
                    $('#reptable').attr('rel', total);
                    var lastpage = $("#pagesize").val() * page;
                    if (lastpage > total) lastpage = total;
                    if (total <= $("#pagesize").val()) $("#totalassets").text(total);
                    else $("#totalassets").text((((page - 1) * $("#pagesize").val()) + 1) + "-" + lastpage + "/" + total);

                    //if no paging
                    if (total < 100) $("#reptitle div").hide();
                    else if (total < $("#pagesize").val()) { $("#reptitle div").show(); $("#reptitle div#pagingButtonsDiv").hide(); }
                    else $("#reptitle div").show();


                    //disable next page 
                    if (page * $("#pagesize").val() >= total) $("#nextp").addClass("disabled");
                    else $("#nextp").removeClass("disabled");

                    //align numeric right
                    $('#reptable tbody tr td').filter(function () {
                        return this.innerHTML.match(/^[0-9\s\,]+$/);
                    }).css('text-align', 'right');

                    //if no rows, display error
                    if (data.AddedRows.length == 0) {
                        body = "<tr class='rred'>";
                        body += "<td><img width='10' height='10' src='<%=General.PathPrefix()%>images/warning.gif' style='margin-top:2px;margin-bottom:2px' valign='top' /></td>";
                        body += "<td style='width:100%' colspan='" + (data.Columns.length) + "'>This report has no results!</td>";
                        body += "</tr>";
                        $("#reptable tbody tr").remove();
                        $("#reptable tbody").html(body);

                    }
                    if (data.Error) {
                        body = "<tr class='rred'>";
                        body += "<td><img width='10' height='10' src='<%=General.PathPrefix()%>images/warning.gif' style='margin-top:2px;margin-bottom:2px' valign='top' /></td>";
                        body += "<td style='width:100%' colspan='" + (data.Columns.length) + "'>Error: " + data.Emsg + "</td>";
                        body += "</tr>";
                        $("#reptable tbody tr").remove();
                        $("#reptable tbody").html(body);
                        $("#reptitle div").hide();
                        $("#totalassets").text("0");
                        $("#newheadwrap").hide();
                        $("#reptable thead").hide();
                    }

                    changeCulumnNames('reptable');
                    changeCulumnNames('reptablefixedhead');

                    //adjust header sizes
                    adjustheader();

                    //remove hh:mm:ss if they're 00:00:00
                    var tempVar;
                    $("#reptable tbody tr td").each(function () {
                        tempVar = $(this).text();
                        if (tempVar.indexOf("00:00:00") > 0) {
                            tempVar = tempVar.replace("00:00:00", "");
                            $(this).text(tempVar);
                        }
                    });
                    if (loadscreen == undefined || loadscreen == true) {
                        HideLoading();
                    }
                <% if (Request["det"] == "all") { %>
                    //start getting totals if det=all
                    if (window.totalss == undefined) gettotals();
                <%} %>

            }, "json");
            window.xhr.push(t);
        }

        function ShowLoading() {
            $("#loadingDialog").show();
            $("#loadingDialog2").show();
        }
        function HideLoading() {
            $("#loadingDialog").hide();
            $("#loadingDialog2").hide();
        }
        function AdjustLastcolumn() {
            $("#reptable colgroup col:last-child").attr("width", $("#reptable colgroup col:last-child").attr("width") - 23);
        }

        jQuery.expr[':'].Contains = function (a, i, m) {
            return (a.textContent || a.innerText || "").toUpperCase().indexOf(m[3].toUpperCase()) >= 0;
        };

        function CreateFixedhead() {
            var head = $("#reptable thead").clone();

            var table = $("<div id='newheadwrap' style='border-bottom: 1px solid #B6B6B6;position: fixed; width:100%; top:27px;left:0px;'><table id='reptablefixedhead' class='reptable' style='width: 100%;table-layout:fixed;background: url(\"<%=General.PathPrefix()%>images/table_header_gradient_1.png\");' cellspacing='0' cellpadding='0'></table></div>");
            $("#reptablewrapper").before(table);
            $("#reptablefixedhead").html(head);

            $("#reptablefixedhead thead tr:first").on("click", "th", function (event) {

                if ($(this).attr('data-actualtitle') !== undefined && $(this).attr('data-actualtitle') !== '' && $(this).attr('data-actualtitle') !== 'Password') {
                    var index = ($(this).index() + 1);

                    $("#reptable thead tr:first th:nth-child(" + index + ")").trigger("click");
                    //sorting icon
                    var th = $(this);
                    if (th.hasClass("sorting_desc")) {
                        $("#reptablefixedhead th").removeClass("sorting_desc");
                        $("#reptablefixedhead th").removeClass("sorting_asc");
                        th.addClass("sorting_asc");
                    } else {
                        $("#reptablefixedhead th").removeClass("sorting_desc");
                        $("#reptablefixedhead th").removeClass("sorting_asc");
                        th.addClass("sorting_desc");
                    }
                }
            });

            //search
            $("#reptablefixedhead thead input.filtercol").on("keyup", function (event) {
                //copy val
                $("#reptable thead tr:nth-child(2) th:nth-child(" + ($(this).parent().index() + 1) + ") input.filtercol").val(this.value);
                //trigger
                $("#reptable thead input.filtercol").trigger("keyup");
            });
        }

        function adjustheader() {

            $("#reptablefixedhead").css("width", $("#reptable").width() + "px");
            $("#reptitle").css("width", $("#reptable").width() + "px");
            $("#newheadwrap").css("width", $("#reptable").width() + "px");

            $("#reptablefixedhead thead tr:first th:not(:last-child)").each(function (key, obj) {
                var w = $("#reptable thead tr:first th:nth-child(" + (key + 1) + ")").width();
                var minw = $("#reptable thead tr:first th:nth-child(" + (key + 1) + ")").css("min-width");
                var ww = $(this).width();
                if (w < minw) w = minw;
                if (ww > w) w = ww;
                //set min width if not last

                if (key != 0) $("#reptable thead tr:first th:nth-child(" + (key + 1) + ")").css("min-width", w + "px");

                $(this).css("width", w + "px");
            });
            $('#reptablefixedhead').show();
            $('#reptitle').show();
        }
    </script>
</head>

<body>
    <div id='loadingDialog' class='ui-widget-overlay' style='position: fixed; text-align: center; width: 100%; height: 100%; z-index: 1001;'>
    </div>
    <div id='loadingDialog2' style='padding: 5px; border: 1px solid black; background-color: white; color: black; font-size: 20px; position: fixed; top: 50%; left: 40%; z-index: 1009;'>
        <img style='float: left; margin-right: 5px;' src='<%=General.PathPrefix()%>images/loading.gif' /><div style='float: left;'>
            Processing ...
        </div>
    </div>
    <div id="reptitle">
        <span id="titletext">
            <%=Server.HtmlEncode(ViewModel.Title) %></span> (<span id="totalassets"></span>)
        <% if (ViewModel.ShowExport) { %>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;
            <a class="clicklink exportlink" href="<%=General.PathPrefix()%>export.aspx?export=xls&amp;<%=ViewModel.Url %>" id="exportxls">
                <img src="<%=General.PathPrefix()%>images/excel.png" border="0" align="absbottom" title="Export to Excel" />
            </a> 
            <a class="clicklink exportlink" href="<%=General.PathPrefix()%>export.aspx?export=csv&amp;type=2&amp;<%=ViewModel.Url %>">
                <img src="<%=General.PathPrefix()%>images/csv.png" border="0" align="absbottom" title="Export to CSV" />
            </a>
            <a class="clicklink exportlink" href="<%=General.PathPrefix()%>export.aspx?export=xml&amp;type=2&amp;<%=ViewModel.Url %>">
                <img src="<%=General.PathPrefix()%>images/xml.png" border="0" align="absbottom" title="Export to XML" />
            </a>
        <% } %>
        <div style="float: right; position: fixed; right: 0; top: 37px; padding-top: 6px;">
            <span>Display: </span>
            <select style="margin-top: -2px; margin-right: 20px;" id="pagesize">
                <option value="100" selected="selected">100</option>
                <option value="250">250</option>
                <option value="500">500</option>
                <option value="1000">1000</option>
                <option value="1000000">All</option>
            </select>
        </div>
        <div id="pagingButtonsDiv" style="position: fixed; left: 50%; background-image: url('<%=General.PathPrefix()%>images/topbar.png'); height: 20px; padding-top: 2px; top: 0px;">
            <div style="float: left; margin-right: 60px;">
                <a style="" href="#" id="prevp" rel="1" class="disabled prevbtn">
                    <img width="12" height="12" align="middle" style="margin-left: -1px; margin-right: 5px;"
                        src="<%=General.PathPrefix()%>css\images\back_enabled.png">&nbsp;Previous</a> <span>- </span><span id="curpage"
                            style="margin-left: 5px; margin-right: 5px;">1</span> <span>- </span>
                <a href="#" id="nextp" rel="2" class="nextbtn">Next&nbsp;<img width="12" height="12"
                    align="middle" style="margin-right: -1px; margin-left: 5px;" src="<%=General.PathPrefix()%>css\images\forward_enabled.png"></a>
            </div>
        </div>
    </div>

    <div id="reptablewrapper">
        <table id="reptable" class="reporttable" cellpadding="0" cellspacing="0">
            <tbody>
            </tbody>
        </table>
    </div>
    <div id="load">
        <div id="arrow"></div>
        <div id="ac"></div>
    </div>
</body>
</html>
