<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationDetailsPopup" %>
<html><body><form runat="server">
<wx:Grid id="DetailTypeGrid" runat="server" SelectMethod="OnRowSelected" DoubleClickMethod="OnGridSelect">
  <wx:GridColumn id="intName" runat="server" Text="Key" Bind="ApplicationDetailType.ApplicationDetailTypeKey" Visible="false" />
  <wx:GridColumn id="gridColumn1" runat="server" Text="Description" Bind="ApplicationDetailType.Description" />
  <wx:GridColumn id="gridColumn2" runat="server" Text="Page" Bind="ApplicationDetailType.ClassName" />
  <wx:GridColumn id="gridColumn3" runat="server" Text="Milestone" Bind="ApplicationDetailType.AddOnProcessState.Code" />
  <wx:GridColumn id="gridColumn4" runat="server" Text="Condition" Bind="ApplicationDetailType.AddOnConditionFormula.HandlerDisplayName" />
  <wx:GridColumn id="gridColumn5" runat="server" Text="Order" Bind="ApplicationDetailType.DisplayOrder" />
  <wx:GridColumn id="gridColumn6" runat="server" Text="Start" Bind="ApplicationDetailType.IsShownInStartApplication" />
</wx:Grid>
<wx:NavigationBar id="PageNavBar" runat="server">
  <wx:Button id="NavBarSelectButton" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
</wx:NavigationBar>
</form></body></html>
