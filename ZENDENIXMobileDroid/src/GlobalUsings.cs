// ContentHelper and MapActionsManagerBase write CommonEnums.X with only ZENDENIX.Mobile.Shared imported;
// LoadingDialogBuilder names IDialogInterface(OnCancelListener) without importing Android.Content.
global using CommonEnums = ZENDENIX.Mobile.Shared.CommonEnums;
global using Android.Content;
