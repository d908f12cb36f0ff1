// 041_part's and 038_part's code-behinds name Enums.Permission and WS.HelpdeskUsers beside "using LS;",
// which imports no namespace of those names: Enums and WS stand for LS.Enums and LS.WS throughout the site.
global using Enums = LS.Enums;
global using WS = LS.WS;
