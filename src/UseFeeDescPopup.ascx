<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:GroupBox id="gbSearch" runat="server" Text="Search">
  <wx:EditBox id="ebFeeDescription" runat="server" Bind="FeeType.FeeLibraryType.FeeDescription" />
</wx:GroupBox>
<wx:Grid id="gFeeTypes" runat="server" Bind="FeeTypes" Moniker="Welririx.CDR.Use.FeeTypeCollection" DataKey="FeeTypeKey" SelectMethod="OnSelect">
  <wx:GridColumn id="gcFeeTypeKey" runat="server" Text="Key" Bind="FeeType.FeeTypeKey" Visible="false" />
  <wx:GridColumn id="gcFeeCode" runat="server" Text="Fee Code" Bind="FeeType.FeeLibraryType.FeeCode" />
  <wx:GridColumn id="gcFeeDescription" runat="server" Text="Description" Bind="FeeType.FeeLibraryType.FeeDescription" />
</wx:Grid>
<wx:NavigationBar id="nbFeeTypes" runat="server">
  <wx:Button id="btnSearch" runat="server" Text="Search" PredefinedType="Search" Method="OnSearch" />
  <wx:Button id="btnSelect" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnCancel" />
</wx:NavigationBar>
