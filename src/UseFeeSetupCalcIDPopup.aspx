<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseFeeSetupCalcIDPopup" %>
<html><body><form runat="server">
<wx:Grid id="CalcGrid" runat="server" Bind="Handlers" DataKey="HandlerKey" SelectMethod="OnSelect">
  <wx:GridColumn id="dispName" runat="server" Text="Formula" Bind="HandlerDisplayName" />
  <wx:GridColumn id="intName" runat="server" Text="Key" Bind="HandlerKey" Visible="false" />
</wx:Grid>
<wx:NavigationBar id="PageNavBar" runat="server">
  <wx:Button id="button1" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
  <wx:Button id="button2" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnCancel" />
</wx:NavigationBar>
</form></body></html>
