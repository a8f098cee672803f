<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gridFeeTypes" runat="server" Bind="ApplType.FeeTypes.AdditionalDeposits" DataKey="FeeTypeKey" SelectMethod="OnUpdateFeeType" DeleteMethod="OnDeleteFeeType">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="FeeType.FeeTypeKey" Visible="false" />
  <wx:GridColumn id="gcFeeCode" runat="server" Text="Code" Bind="FeeType.FeeLibraryType.FeeCode" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="FeeType.FeeLibraryType.FeeDescription" />
  <wx:GridColumn id="gcProcess1" runat="server" Text="Milestone" Bind="FeeType.AddOnProcessState.Code" Visible="false" />
</wx:Grid>
<wx:NavigationBar id="nbFeeTypes" runat="server">
  <wx:Button id="btnAdd" runat="server" Text="Add" PredefinedType="Add" Method="OnAddAdditionalFeeType" />
</wx:NavigationBar>
