/*
 * Builds the home page's widget tree. It holds a camera visor with a permission panel over it, a
 * manual-entry field with hint text, an "Enter Manually" button, a book confirmation dialog and a
 * stack of timed popups. These sit between top and bottom menus and the base page's loading and
 * no-internet layers. Child widget actions are forwarded to Listener, and the controller drives
 * the page back through the public properties and Show methods. The keyboard callbacks switch the
 * layout between scanning mode and manual-entry mode.
 */
using System;
using Widgets.Camera;
using Widgets.Core;
using Widgets.Ext;
using Misalio.Core.Services;
using Misalio.Model;
using Services;
using ISBN = Utils.ISBN;

namespace CalroVio.NewPages
{
    class HomePageWidget: DefaultPageWidgetBase
    {
        /// <summary>
        /// Used both as the button corner radius and as the amount by which the content area
        /// reaches under each menu.
        /// </summary>
        private const float FixMenuRadius = 6;
     
        private readonly TopMenuWidget _topMenu;
        private readonly BottomMenuWidget _bottomMenu;
        private readonly BookAddedToCartPopupWidget _bookAddedToCartPopup;
        private readonly BookQuantityIncreasedPopupWidget _bookQuantityIncreasedPopup;
        private readonly YouCantAddMorePopupWidget _youCantAddMorePopup;
        private readonly BookDialogWidget _bookDialog;
        private readonly ErrorToastWidget _errorMessagePopup;
        private readonly ButtonWidget _enterManually;
        private readonly NoCameraPermissionWidget _noPermissions;
        
        private readonly CameraVisorWidget _camera;
        private readonly EnterManuallyWidget _input;
        private readonly OverflowWidget _content;
        /// <summary>
        /// A small 10×10 phone-type input. It is focused first to raise the keyboard, and once the
        /// keyboard is fully shown, focus passes to _input.
        /// </summary>
        private readonly TextInputWidget _hackInputForShowKeyboard;

        private readonly IPlatformInfo _platformInfo;
        
#pragma warning disable CS0109
        /// <summary>
        /// Null until the controller assigns it, so every forwarder below uses ?. and events before
        /// then are dropped.
        /// </summary>
        public IHomePageListener Listener;
#pragma warning restore

        public HomePageWidget(ImageRepository imageRepository, IPlatformInfo platformInfo) : base(imageRepository, platformInfo)
        {
            _platformInfo = platformInfo;

            _camera = new CameraVisorWidget(imageRepository, _platformInfo);
            _camera.FrameValue.Add(OnBarcodeScanned);
            // Every edit is forwarded, so the controller can add a book as soon as the text parses
            // as an ISBN.
            _input = new EnterManuallyWidget(imageRepository, it =>
            {
                Listener?.OnTextChanged(it);
            });
            
            // All popups start hidden. The Show methods below reveal them, each passing 2500 to
            // Show.
            _bookAddedToCartPopup = new BookAddedToCartPopupWidget(imageRepository)
            {
                Visible = false
            };
            _bookQuantityIncreasedPopup = new BookQuantityIncreasedPopupWidget(imageRepository)
            {
                Visible = false
            };
            _youCantAddMorePopup = new YouCantAddMorePopupWidget(imageRepository)
            {
                Visible = false
            };
            _bookDialog = new BookDialogWidget(imageRepository, OnBookConfirmed, OnBookConfirmationCancelled)
            {
                Visible = false
            };
            _errorMessagePopup = new ErrorToastWidget(imageRepository)
            {
                Visible = false
            };

            var addBookByKeyboardText = new TextWidget
            {
                Text = "Scan the barcode or ISBN\nto get an instant quote",
                Multiline = true,
                FontSize = 17,
                Font = imageRepository.OpenSans600,
                TextColor = (255, 255, 255),
                VerticalTextAlignment = TextAlignment.Start,
                Constraints =
                {
                    Height = 50,
                    Top = 24
                }
            };
            
            _enterManually = new ButtonWidget
            {
                Text = "Enter Manually",
                TextColor = (255, 255, 255),
                Font = imageRepository.OpenSans600,
                FontSize = 16,
                BorderRadius = FixMenuRadius,
                BorderStrokeThickness = 2,
                BorderStrokeColor = (255, 255, 255),
                Constraints =
                {
                    LeftRight = 15,
                    Bottom = 31,
                    Height = 46
                },
                ClickAction = OnEnterManually
            };
            
            _noPermissions = new NoCameraPermissionWidget(imageRepository, OpenSettings)
            {
                
            };

            var topFix = new OverflowWidget
            {
                Padding = (0, FixMenuRadius),
                Widgets = (
                    _bookAddedToCartPopup,
                    _bookQuantityIncreasedPopup,
                    _youCantAddMorePopup,
                    _errorMessagePopup
                )
            };
            
            _content = new OverflowWidget
            {
                Gestures =
                {
                    new SimpleClickGesture(() =>
                    {
                        _input.Focused = false;
                    })
                },
                Widgets = new AWidget[] {
                    _camera,
                    _noPermissions,
                    _input,
                    addBookByKeyboardText,
                    _enterManually,
                    _bookDialog,
                    topFix
                },
                Constraints =
                {
                    Top = 44 + (float)_platformInfo.SafeAreaInsetsTop - FixMenuRadius,
                    Bottom = 49 + (float)_platformInfo.SafeAreaInsetsBottom - FixMenuRadius
                }
            };

            _hackInputForShowKeyboard = new TextInputWidget
            {
                InputType = TextInputWidget.InputTypes.Phone,
                Constraints =
                {
                    Size = (10,10),
                    Top = 100
                }
            };

            // Only the top menu reports torch changes, and both menus open the cart.
            _topMenu = new TopMenuWidget(imageRepository, _platformInfo, "Scan barcode", OnTorchChanged, OpenCart);
            _bottomMenu = new BottomMenuWidget(imageRepository, _platformInfo, null, OpenCart, OpenProfile);
            
            // The base page's _loading and _noInternet layers are listed after the menus.
            Widgets = (
                _hackInputForShowKeyboard,
                _content,
                _topMenu,
                _bottomMenu,
                _loading,
                _noInternet
            );
            
            OnKeyboardHide();
        }

        /// <summary>
        /// Showing and focusing the hidden input makes the platform raise a phone-type keyboard.
        /// OnKeyboardShow then moves focus to _input.
        /// </summary>
        private void OnEnterManually()
        {
            _hackInputForShowKeyboard.Visible = true;
            _hackInputForShowKeyboard.Focused = true;
        }

        /// <summary>
        /// Restores the scanning layout using the same bottom offset as the constructor. The helper
        /// input is hidden only once the hide is complete.
        /// </summary>
        protected override void OnKeyboardHide(bool complete)
        {
            _content.Constraints.Bottom = 49 + (float)_platformInfo.SafeAreaInsetsBottom - FixMenuRadius;
            _input.Visible = false;
            _bottomMenu.Visible = true;
            _enterManually.Visible = true;
            _camera.RectVisible = true;

            if (complete)
                _hackInputForShowKeyboard.Visible = false;
        }

        /// <summary>
        /// With the bottom menu hidden, the content reaches down to the safe inset and _input is
        /// pinned to its bottom. Focus moves to _input only once the show is complete.
        /// </summary>
        protected override void OnKeyboardShow(bool complete)
        {
            _content.Constraints.Bottom = (float)_platformInfo.SafeAreaInsetsBottom;
            _bottomMenu.Visible = false;
            _enterManually.Visible = false;
            _camera.RectVisible = false;
            _input.Constraints.Bottom = 0;
            _input.Visible = true;
            
            if (complete)
            {
                _hackInputForShowKeyboard.Visible = false;
                _input.Focused = true;
            }
        }
        
        /// <summary>
        /// The listener receives the value read back from _camera.Torch rather than the requested
        /// state.
        /// </summary>
        private void OnTorchChanged(bool state)
        {
            _camera.Torch = state;
            Listener?.OnTorchChanged(_camera.Torch);
        }

        private void OpenSettings() => Listener?.OpenSettings();
        private void OnBarcodeScanned(FrameResult result) => Listener?.OnBarcodeScanned(result);
        private void OnBookConfirmed(ISBN isbn) => Listener?.OnBookConfirmed(isbn);
        private void OnBookConfirmationCancelled() => Listener?.OnBookConfirmationCancelled();
        private void OpenProfile() => Listener?.OpenProfile();
        private void OpenCart() => Listener?.OpenCart();

        
        /// <summary>
        /// The top menu gets both count and price, while the bottom menu shows only the count.
        /// </summary>
        public void UpdateCartInfo(int count, double price, bool animated)
        {
            _topMenu.UpdateCart(count, price, animated);
            _bottomMenu.CartInfo = count;
        }

        /// <summary>
        /// Mirrors the permission panel's visibility, which the controller sets from its permission
        /// checks.
        /// </summary>
        public bool NoCameraPermissions
        {
            get => _noPermissions.Visible;
            set => _noPermissions.Visible = value;
        }
        
        public void ShowBookAddedPopup(BookDescription desc, double price)
        {
            _bookAddedToCartPopup.Info = (desc, price);
            _bookAddedToCartPopup.Show(2500);
        }

        public void ShowBookQuantityIncreasedPopup(BookDescription desc, CartItem2 item)
        {
            _bookQuantityIncreasedPopup.Info = (desc, item);
            _bookQuantityIncreasedPopup.Show(2500);
        }

        public void ShowYouCantAddMorePopup()
        {
            _youCantAddMorePopup.Show(2500);
        }

        public void ShowErrorToast(string title, string error)
        {
            _errorMessagePopup.Set(title, error);
            _errorMessagePopup.Show(2500);
        }

        /// <summary>
        /// Setting null hides the dialog and any other value shows it. The controller treats a
        /// non-null value as a reason to ignore scans.
        /// </summary>
        public BookViewModel ConfirmBookDialog
        {
            get => _bookDialog.Info;
            set
            {
                _bookDialog.Info = value;
                _bookDialog.Visible = value != null;
            }
        }
    }
    
    /// <summary>
    /// A panel 152 units tall, 280 below its container's top, with a title and a button that calls
    /// openSettings.
    /// </summary>
    class NoCameraPermissionWidget: OverflowWidget
    {
        public NoCameraPermissionWidget(ImageRepository imageRepository, Action openSettings)
        {
            var fillWidget = new BorderWidget
            {
                FillColor = 0xCCCCCCFFu,
            };
            
            var title = new TextWidget
            {
                Text = "No camera permissions",
                TextColor = 0x000000CCu,
                FontSize = 18,
                Font = imageRepository.OpenSans600,
            };

            var confirmButton = new ButtonWidget
            {
                Text = "Open settings",
                TextColor     = (255, 255, 255),
                BorderFillColor = ImageRepository.ColorBlueMain,
                BorderRadius = 6,
                Constraints =
                {
                    Height = 48
                },
                ClickAction = openSettings
            };
            
            var vGrid = new VerticalGridWidget
            {
                Padding = 20,
                Spacing = 16,
                Widgets = (
                    title,
                    confirmButton
                ),
            };
            
            var back = new OverflowWidget
            {
                Widgets = (fillWidget, vGrid),
                Constraints =
                {
                    Height = 152,
                    Top = 280,
                }
            };
            
            Widgets = back;
        }
    }
}
