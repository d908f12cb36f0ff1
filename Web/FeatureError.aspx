<%@ Page Language="C#" Inherits="LS.NoViewStatePage" EnableViewState="false" %>
<%-- Says that the licence does not open a feature (feature=N, one of LS.Enums.GatedFeature); the pages execute it where one is gated. --%>
<% int number; int.TryParse(Request["feature"], out number); %>
<div class="featureerror"><%: LS.Extensions.EnumExtension.GetDescription((LS.Enums.GatedFeature)number) %>: this feature is disabled for your license type.</div>
