// 替身服务器（stubs/TradeServer）：代替客户端所连的交易服务器、公共服务器与行情服务器。真正的服务器无法获得，
// 这里是一个小而能用的替代：在 127.0.0.1 上监听三个端口（交易 SystemNo 100、公共 SystemNo 101、行情 SystemNo 102），
// 按 Ralrorio.Comm 的线路格式（每行一条 JSON 消息，WfMessageCodec）应答客户端发出的功能号。
// 应答都由请求与状态算出：状态启动时读自程序目录下的 TradeServerData.json（账户、商品、持仓、发售品种、
// 配售与托管计划、货物、银行、众筹产品、公告与股本信息），运行中只在内存里变化。
// 启动：mono TradeServer.exe <交易端口> <公共端口> <行情端口>，如 mono stubs/TradeServer/bin/Debug/net48/TradeServer.exe 9100 9101 9102
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Ralrorio.TradeServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("用法：TradeServer.exe <交易端口> <公共端口> <行情端口>");
                Environment.Exit(1);
            }
            var state = TradeState.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, TradeState.DataFileName));
            var server = new StubServer(state);
            server.Start(int.Parse(args[0], CultureInfo.InvariantCulture), int.Parse(args[1], CultureInfo.InvariantCulture), int.Parse(args[2], CultureInfo.InvariantCulture));
            Console.WriteLine("交易服务器 127.0.0.1:" + server.TradePort + "，公共服务器 127.0.0.1:" + server.CommonPort + "，行情服务器 127.0.0.1:" + server.QuotePort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
