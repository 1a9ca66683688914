using System.Linq;
using Services;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
	class DefaultContentPageLayoutWidget: VerticalGridWidget
	{
		public const float FixMenuRadius = 6;
		
		public float TopMenuHeight => 44;
		public float BottomMenuHeight => 49;
		
		public DefaultContentPageLayoutWidget(IPlatformInfo platformInfo, TopMenuBaseWidget? topMenu, AWidget content, BottomMenuWidget? bottomMenu)
		{
			if (topMenu != null)
			{
				topMenu.Constraints.Height = platformInfo.SafeAreaInsetsTop + TopMenuHeight;
				// This negative margin makes the menu reach 6 units into the content's area.
				topMenu.Constraints.Bottom = -FixMenuRadius;
				topMenu.Constraints.Order = 1;
			}

			content.Constraints.Order = 2;

			if (bottomMenu != null)
			{
				bottomMenu.Constraints.Height = platformInfo.SafeAreaInsetsBottom + BottomMenuHeight;
				bottomMenu.Constraints.Top = -FixMenuRadius;
				bottomMenu.Constraints.Order = 3;
			}

			// Absent menus are filtered out, so the grid holds one to three widgets.
			Widgets = new AWidget?[] {content, topMenu, bottomMenu}
				.Where(it => it != null)
				.ToImmutableList()!;
		}
	}
}
