// Part of the Sitka stand-in: evaluates the where-queries that the back end sends, made of
// e.Kind, e["name"], string literals, true, false and numbers, ==, &&, || and parentheses; an
// operand alone is true when it is true, as in "where true".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Text.RegularExpressions;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;

namespace Stubs
{
    public class SitkaQuery
    {
        private static readonly Regex TokenPattern = new Regex(@"\s*(e\.Kind|e\[""[^""]*""\]|""[^""]*""|==|&&|\|\||\(|\)|[\w.-]+)");

        private List<string> tokens = new List<string>();
        private int position;
        private Entity entity;

        public SitkaQuery(string query)
        {
            foreach (Match match in TokenPattern.Matches(query))
            {
                this.tokens.Add(match.Groups[1].Value);
            }
            if (this.tokens.Count == 0 || this.tokens[0] != "where")
            {
                throw new FaultException("A query starts with 'where': " + query);
            }
        }

        public List<Entity> Select(IEnumerable<Entity> entities)
        {
            List<Entity> selected = new List<Entity>();
            foreach (Entity candidate in entities)
            {
                this.entity = candidate;
                this.position = 1;
                bool matches = this.ParseOr();
                if (this.position != this.tokens.Count)
                {
                    throw new FaultException("Unexpected '" + this.tokens[this.position] + "' in the query.");
                }
                if (matches)
                {
                    selected.Add(candidate);
                }
            }
            return selected;
        }

        private bool ParseOr()
        {
            bool value = this.ParseAnd();
            while (this.Accept("||"))
            {
                value = this.ParseAnd() | value;
            }
            return value;
        }

        private bool ParseAnd()
        {
            bool value = this.ParseComparison();
            while (this.Accept("&&"))
            {
                value = this.ParseComparison() & value;
            }
            return value;
        }

        private bool ParseComparison()
        {
            if (this.Accept("("))
            {
                bool value = this.ParseOr();
                this.Expect(")");
                return value;
            }
            object left = this.ParseOperand();
            if (!this.Accept("=="))
            {
                return AreEqual(left, true);
            }
            return AreEqual(left, this.ParseOperand());
        }

        private object ParseOperand()
        {
            this.Expect(null);
            string token = this.tokens[this.position++];
            if (token == "e.Kind")
            {
                return this.entity.Kind;
            }
            if (token.StartsWith("e[", StringComparison.Ordinal))
            {
                object value;
                this.entity.Properties.TryGetValue(token.Substring(3, token.Length - 5), out value);
                return value;
            }
            if (token.StartsWith("\"", StringComparison.Ordinal))
            {
                return token.Substring(1, token.Length - 2);
            }
            return token;
        }

        private bool Accept(string token)
        {
            if (this.position < this.tokens.Count && this.tokens[this.position] == token)
            {
                this.position++;
                return true;
            }
            return false;
        }

        private void Expect(string token)
        {
            if (this.position == this.tokens.Count)
            {
                throw new FaultException("The query ends too early.");
            }
            if (token != null && !this.Accept(token))
            {
                throw new FaultException("Expected '" + token + "' in the query.");
            }
        }

        private static bool AreEqual(object left, object right)
        {
            if (left == null || right == null)
            {
                return left == right;
            }
            if (left is string && right is string)
            {
                return (string)left == (string)right;
            }
            return string.Equals(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }
    }
}
