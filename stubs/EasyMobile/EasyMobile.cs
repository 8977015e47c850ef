// Stand-in for Easy Mobile (SgLib): only its namespace, which SocialManager imports; nothing of it is called.
namespace EasyMobile { }
