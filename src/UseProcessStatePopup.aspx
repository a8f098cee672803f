<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:Grid id="gProcessStates" runat="server" Bind="ProcessStates" DataKey="Code" SelectMethod="OnSelect">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="ApplicationProcessState.ProcessStateKey" Visible="false" />
  <wx:GridColumn id="gcCode" runat="server" Text="Milestone" Bind="ApplicationProcessState.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="ApplicationProcessState.Description" />
</wx:Grid>
<wx:NavigationBar id="nbProcessStates" runat="server">
  <wx:Button id="btnSelect" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnCancel" />
</wx:NavigationBar>
</form></body></html>
