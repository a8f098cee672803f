<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox id="ebQuantity" runat="server" Bind="FeeType.Quantity" />
