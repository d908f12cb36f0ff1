// 041_part's code-behinds name the permissions as Enums.Permission beside "using LS;", which imports
// no namespace of that name: Enums stands for LS.Enums throughout the site.
global using Enums = LS.Enums;
