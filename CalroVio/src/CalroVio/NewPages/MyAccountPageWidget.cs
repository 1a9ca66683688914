/*
 * Builds the account page: a blue top menu, an optional user-info block, a scrolling list of menu
 * rows, a version label and a bottom menu, all in one vertical grid. The constructor creates every
 * row once and stores it with a visibility condition. UpdateItems is subscribed to IsSignedIn. It
 * re-inserts or removes the user-info block, resizes the top menu and rebuilds the visible row
 * list. SetSession drives IsSignedIn and fills in the user info. Every tap is forwarded to
 * Listener, so taps do nothing until Listener is set.
 */
using Misalio.Core;
using Misalio;
using Services;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
    class MyAccountPageWidget : DefaultPageWidgetBase
    {
        private readonly float _safeAreaTop;
        public MyAccountPageController? Listener { get; internal set; }
        public int CartInfo
        {
            get => _bottomMenu.CartInfo;
            set => _bottomMenu.CartInfo = value;
        }
        public string Version
        {
            get => _version.Text;
            set => _version.Text = value;
        }
        public bool NeedRequestNotifications
        {
            get => _topMenu.NeedRequestNotifications;
            set => _topMenu.NeedRequestNotifications = value;
        }
        /// <summary>
        /// Read only inside the Delete account row's condition, which UpdateItems evaluates.
        /// Changing this field alone does not rebuild the list, so the change only shows on the
        /// next IsSignedIn change.
        /// </summary>
        public bool IsDeleteAccountAvailable = false;

        private readonly MyAccountUserInfoWidget _userInfo;
        private readonly MyAccountTopMenuWidget _topMenu;
        private readonly BottomMenuWidget _bottomMenu;
        private readonly VerticalGridWidget _content;
        private readonly VerticalStackWidget _list;
        private readonly TextWidget _version;
        private readonly ImageRepository _imageRepository;

        /// <summary>
        /// Holds every row from CreateItem in constructor order, each paired with its condition.
        /// UpdateItems filters this list, so the order rows are added in is the order they appear.
        /// </summary>
        private readonly List<(AWidget, Func<bool>?)> _items = new();
        public readonly BindableValue<bool> IsSignedIn = new(false);

        public MyAccountPageWidget(Misalio.TorlaToContainer servicesContainer)
            : base(servicesContainer.ImageRepository)
        {
            _imageRepository = servicesContainer.ImageRepository;
            var platformInfo = servicesContainer.PlatformInfo;
            _safeAreaTop = (float)platformInfo.SafeAreaInsetsTop;

            var background = new BorderWidget { FillColor = (RgbaColor)(255, 255, 255) };
            // The order of these calls fixes the display order. Rows created without a condition
            // are shown in both states.
            CreateItem("Sign in", "myaccount_signin.png", false, () =>Listener?.SignIn(), () => !IsSignedIn.Value);
            CreateItem("My buyback orders", "myaccount_history.png", true, () =>Listener?.OpenMyOrders(), () => IsSignedIn.Value);
            CreateItem("FAQ", "myaccount_faq.png", true, () =>Listener?.OpenFAQ());
            CreateItem("Contact us", "myaccount_contact.png", true, () =>Listener?.ContactUs());
            CreateItem("Terms & conditions", "myaccount_terms.png", true, () =>Listener?.TermsAndCondition());
            CreateItem("Privacy policy", "myaccount_terms.png", true, () =>Listener?.PrivacyPolicy());
            CreateItem("Change password", "myaccount_password.png", true, () =>Listener?.ChangePassword(), () => IsSignedIn.Value);
            CreateItem("Sign out", "myaccount_signout.png", false, () =>Listener?.SignOut(), () => IsSignedIn.Value);
            CreateItem("Delete account", null, false, () =>Listener?.DeleteAccount(), () => IsSignedIn.Value && IsDeleteAccountAvailable);

            _userInfo = new MyAccountUserInfoWidget(_imageRepository);
            // The bell button's tap goes to Listener, and NeedRequestNotifications controls
            // whether the bell is visible.
            _topMenu = new MyAccountTopMenuWidget(_imageRepository, "My account", _safeAreaTop, () => Listener?.RequestNotifications());
            _bottomMenu = new BottomMenuWidget(_imageRepository, platformInfo, OpenCamera, OpenCart, null);

            _list = new VerticalStackWidget { Constraints = { Top = 0f } };
            var list = new OverflowWidget { Widgets = _list };

            _version = new TextWidget
            {
                Text = "Version 0.0.0",
                TextColor = (RgbaColor)(0, 0, 0, 127),
                Constraints = { Height = 20f, Bottom = 16f }
            };

            var separator = new BorderWidget
            {
                FillColor = (RgbaColor)(0, 0, 0, 7),
                Constraints = { Height = 1f, Top = -1f }
            };

            _content = new VerticalGridWidget
            {
                Widgets = (_topMenu, new MyAccountSeparatorWidget(), list, _version, separator, _bottomMenu)
            };

            Widgets = (background, _content, _loading, _noInternet);

            // UpdateItems runs on each IsSignedIn change. It is the only place the row list and
            // the top menu size are set.
            IsSignedIn.Subscribe(UpdateItems);
        }

        /// <summary>
        /// A non-null session marks the user as signed in and copies the name and email into the
        /// user-info block. Null only clears the flag and leaves the old text in the block, which
        /// is removed from the grid.
        /// </summary>
        public void SetSession(Session? session)
        {
            if (session != null)
            {
                IsSignedIn.Value = true;
                _userInfo.SetInfo(session.FirstName, session.LastName, session.Email);
            }
            else
            {
                IsSignedIn.Value = false;
            }
        }

        private void UpdateItems()
        {
            // Starts from the current grid with the user-info block taken out, so repeated calls
            // never insert it twice.
            var widgets = _content.Widgets.Where(it => it != _userInfo).ToList();

            if (IsSignedIn.Value)
            {
                // Index 1 places the block directly after the top menu, which is the grid's first
                // widget.
                widgets.Insert(1, _userInfo);
                // The height covers the safe area, the 44-point bar, the 76-point user info and
                // the 20-point separator. With a 20-point safe area that is 160, and Bottom is
                // -96, so the following widgets overlap the menu's extra blue area.
                _topMenu.Constraints.Height = _safeAreaTop + MyAccountTopMenuWidget.ContentHeight + MyAccountUserInfoWidget.DefaultHeight + MyAccountSeparatorWidget.DefaultHeight;
                _topMenu.Constraints.Bottom = -(MyAccountSeparatorWidget.DefaultHeight + MyAccountUserInfoWidget.DefaultHeight);
            }
            else
            {
                // Without user info, a 20-point safe area gives 20 + 44 + 20 = 84 with Bottom -20,
                // so only the separator overlaps the menu.
                _topMenu.Constraints.Height = _safeAreaTop + MyAccountTopMenuWidget.ContentHeight + MyAccountSeparatorWidget.DefaultHeight;
                _topMenu.Constraints.Bottom = -MyAccountSeparatorWidget.DefaultHeight;
            }

            _content.Widgets = widgets.ToArray();

            // Conditions are re-evaluated on every call, and Where keeps the creation order.
            _list.Widgets = _items
                .Where(it => it.Item2())
                .Select(it => it.Item1)
                .ToImmutableList();
        }

        /// <summary>
        /// Builds one 47-point row: a full-size tap button, an optional 20-point icon 15 from the
        /// left, an optional arrow 15 from the right, the title inset 50 on both sides, and a
        /// 1-point bottom divider. A title starting with "Delete" gets another text colour, an
        /// extra top divider and a 50-point gap above it. A null condition becomes one that always
        /// returns true.
        /// </summary>
        private void CreateItem(string title, string? iconName, bool showArrow, Action action, Func<bool>? condition = null)
        {
            var views = new List<AWidget>();

            views.Add(new ButtonWidget { AnimateInteractions = true, ClickAction = action });

            if (iconName != null)
            {
                views.Add(new ImageWidget
                {
                    Image = _imageRepository.GetImage(iconName),
                    Constraints = { Size = (20f, 20f), Left = 15f }
                });
            }

            if (showArrow)
            {
                views.Add(new ImageWidget
                {
                    Image = _imageRepository.GetImage("myaccount_arrow.png"),
                    Constraints = { Size = (20, 20), Right = 15 }
                });
            }

            // Detection goes by title text, so renaming the Delete account row also drops its
            // special styling.
            var isDeleteAccount = title.StartsWith("Delete");

            views.Add(new TextWidget
            {
                Text = title,
                TextColor = isDeleteAccount ? (RgbaColor)0xFF0000CC : (RgbaColor)0xCC,
                HorizontalTextAlignment = global::Widgets.Core.TextAlignment.Left,
                Constraints = { LeftRight = 50f }
            });

            views.Add(new BorderWidget
            {
                FillColor = (RgbaColor)0xF2F5FAFF,
                Constraints = { Height = 1f, Bottom = 0f }
            });

            if (isDeleteAccount)
            {
                views.Add(new BorderWidget
                {
                    FillColor = (RgbaColor)0xF2F5FAFF,
                    Constraints = { Height = 1f, Top = 0f }
                });
            }

            _items.Add((new OverflowWidget
            {
                Constraints = { Height = 47f, Top = (isDeleteAccount) ? 50f : 0f },
                Widgets = views.ToImmutableList()
            }, condition ?? (() => true)));
        }

        /// <summary>
        /// Passed to the bottom menu as its cart and camera callbacks.
        /// </summary>
        void OpenCart() => Listener?.OpenCart();

        void OpenCamera() => Listener?.OpenCamera();
    }
}
