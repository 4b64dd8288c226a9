// TabletAmbientCompositeFragment's MapActionBar is the bar that MapActionBarChangedMessage carries:
// one enum, UIEnums.PropertyMapActionBar, whose Ambient is the tablet's name for its Default bar.
global using MapActionBar = ZENDENIX.Mobile.Droid.UIEnums.PropertyMapActionBar;
