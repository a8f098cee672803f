<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox id="ebValue" runat="server" Bind="FeeType.Value" />
