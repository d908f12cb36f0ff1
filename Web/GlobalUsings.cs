// 041_part's and 038_part's code-behinds name Enums.Permission and WS.HelpdeskUsers beside "using LS;",
// which imports no namespace of those names: Enums and WS stand for LS.Enums and LS.WS throughout the site.
global using Enums = LS.Enums;
global using WS = LS.WS;
// 029_part's ScanningServerActions derives from LsPage, the site's page without view state, under its short name.
global using LsPage = LS.NoViewStatePage;
