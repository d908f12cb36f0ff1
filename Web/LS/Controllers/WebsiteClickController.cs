using System;
using LS.DAL;
using LS.Enums;

namespace LS.Controllers
{
    public class WebsiteClickController
    {
        private readonly WebsiteClickRepository repository;

        public WebsiteClickController(WebsiteClickRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// Counts a click of the signed-in user on the part of the site named section, now.
        /// </summary>
        public void AddWebsiteClick(string section, WebsiteClickType type)
        {
            this.repository.Add(section, type, User.Current().UserId, DateTime.Now);
        }
    }
}
