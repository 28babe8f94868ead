/*
 * Builds and sends a feedback email over SMTP. The constructor formats an HTML body from the
 * problem type, feedback text, contact details and basic machine information, sets sender and
 * recipient, and stores the server settings in fields. Send then creates an SmtpClient from those
 * fields and reports the outcome as a string. Exceptions are caught in both places, so callers see
 * problems only through Send's return value.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace CydeDex.ViewModels.Tool
{
    public class Email
    {
        #region Members
        private MailMessage mMailMessage;
        private SmtpClient mSmtpClient;

        #region Sender Information
        private int mSenderPort;
        private string mSenderServerHost;
        private string mSenderPassword;
        private string mSenderUsername;
        private bool mEnableSsl;
        private bool mEnablePwdAuthentication;
        #endregion
        #endregion
        #region Constructor
        public Email(string errorType, string emailBody, string contactWay)
        {
            try
            {
                #region MailMessage Info
                this.mMailMessage = new MailMessage();
                // User text is HTML-encoded before insertion because the body is sent as HTML, so
                // "<b>" typed in the feedback arrives as literal text.
                this.mMailMessage.IsBodyHtml = true;
                this.mMailMessage.BodyEncoding = Encoding.UTF8;
                this.mMailMessage.Priority = MailPriority.Normal;
                this.mMailMessage.Subject = string.Format("服务器卫士问题反馈");
                // GetLocalInfo already encodes its own values, so its result is inserted without
                // further encoding.
                this.mMailMessage.Body = string.Format("问题类型：{0}<br>反馈内容：{1}<br>联系方式：{2}<br>客户端信息：<br>{3}", WebUtility.HtmlEncode(errorType), WebUtility.HtmlEncode(emailBody), WebUtility.HtmlEncode(contactWay), GetLocalInfo());
                #endregion
                #region Send/From
                this.mMailMessage.To.Add("services@feedback.example");
                this.mMailMessage.From = new MailAddress("services@feedback.example");
                #endregion

                #region Sender Server Information
                //邮件服务器（发送邮件服务器）
                this.mSenderServerHost = "smtp.ym.163.com";
                //发送方
                this.mSenderUsername = "services@feedback.example";
                //授权密码  非邮箱登录密码
                this.mSenderPassword = "<SMTP_PASSWORD>";
                //端口25
                this.mSenderPort = 25;
                //启用Ssl(STARTTLS)，登录信息和邮件不以明文发送
                this.mEnableSsl = true;
                //不启用NTLM身份验证
                this.mEnablePwdAuthentication = false;
                #endregion
            }
            catch (Exception e)
            {
                // An exception here is only written to the console; the object is still created,
                // and Send checks mMailMessage to decide whether to try.
                Console.WriteLine(e.ToString());
            }
        }
        #endregion
        #region Private Methods
        private string GetLocalInfo()
        {
            string res = "";
            try
            {
                // Environment.Version is a Version object and is not encoded; any failure leaves
                // res empty, so the body simply lacks this section.
                res = string.Format("操作系统：{0}<br>.Net Framework：{1}<br>计算机名：{2}<br>", WebUtility.HtmlEncode(Environment.OSVersion.VersionString), Environment.Version, WebUtility.HtmlEncode(Environment.MachineName));
            }
            catch { }

            return res;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <returns>
        /// success：发送成功
        /// error：发送引发异常
        /// fail：邮件类中的MailMessage为空
        /// </returns>
        public string Send()
        {
            try
            {
                // Returns "fail" only when no MailMessage was created.
                if (this.mMailMessage != null)
                {
                    // A new SmtpClient is built on each call from the stored fields;
                    // UseDefaultCredentials is turned off before Credentials is assigned, because
                    // changing that property replaces the Credentials value.
                    this.mSmtpClient = new SmtpClient();
                    //指定邮件服务器
                    this.mSmtpClient.Host = this.mSenderServerHost;
                    //指定端口
                    this.mSmtpClient.Port = this.mSenderPort;               
                    //禁用默认证书
                    this.mSmtpClient.UseDefaultCredentials = false;
                    //启用SSL
                    this.mSmtpClient.EnableSsl = this.mEnableSsl;
                    //若启用身份验证
                    if (this.mEnablePwdAuthentication)
                    {
                        // With mEnablePwdAuthentication true, the same user name and password are
                        // offered for NTLM; with it false, as the constructor sets it, they are
                        // assigned directly as the client's credentials.
                        NetworkCredential nc = new NetworkCredential(this.mSenderUsername, this.mSenderPassword);
                        this.mSmtpClient.Credentials = nc.GetCredential(this.mSmtpClient.Host, this.mSmtpClient.Port, "NTLM");
                    }
                    else
                    {
                        //不启用身份验证
                        this.mSmtpClient.Credentials = new NetworkCredential(this.mSenderUsername, this.mSenderPassword);
                    }
                    //邮件发送使用方式,Network指示通过网络发送到SMTP服务器
                    this.mSmtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                    //发送邮件
                    this.mSmtpClient.Send(this.mMailMessage);
                    // Reached only after SmtpClient.Send returns without throwing; it does not
                    // confirm delivery to the recipient.
                    return "success";
                }
                else
                {
                    return "fail";
                }
            }
            catch (Exception)
            {
                // Any failure, such as connection, TLS or authentication errors, is reported only
                // as "error", and the exception detail is discarded.
                return "error";
            }
        }
        #endregion
    }
}
